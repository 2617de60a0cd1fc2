/// <summary>
/// Exposes a fixed read-only flavor, always GameFlavor.FKRs.
/// </summary>
public static class FKRsGeneratedBuildInfo
{
	public static GameFlavor flavor { get; } = GameFlavor.FKRs;
}
