/// <summary>Which family of games a build belongs to.</summary>
public enum GameFlavor { FKRs }
