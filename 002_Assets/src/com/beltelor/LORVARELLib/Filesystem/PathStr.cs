/*
 * Gives file system paths their own type; ToString returns the raw string.
 */
namespace com.beltelor.LORVARELLib.Filesystem {
  /// <summary>A file system path.</summary>
  public struct PathStr {
    public readonly string path;
    public PathStr(string path) { this.path = path; }
    public override string ToString() => path;
  }
}
