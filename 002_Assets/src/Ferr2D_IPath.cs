/// <summary>
/// A path that can be rebuilt.
/// </summary>
public interface Ferr2D_IPath
{
    /// <summary>
    /// The flag chooses a full rebuild rather than a partial one.
    /// </summary>
    void Build(bool aFullRebuild);
}
