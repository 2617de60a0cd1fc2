namespace com.beltelor.ObroVia.Init {
  /// <summary>A config that is read at start, before the game goes on.</summary>
  public interface IImmediateConfig { }
}
