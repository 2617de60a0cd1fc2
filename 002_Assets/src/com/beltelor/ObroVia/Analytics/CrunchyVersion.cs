namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// We need to keep track of analytics format version, since
  /// Flurry has strict limitations on how many parameters you can log
  /// as a single event.
  /// 
  /// To workaround that, users will be given multiple values of a single
  /// parameter.
  /// 
  /// To be able to differentiate between those, we have `v{X}` prefix on
  /// every log.
  /// 
  /// Versions changelog:
  /// 
  /// 1. Initial version.
  /// 2. Added `cid` (client id) to lives and invite logs.
  /// 
  /// Do not update this value without updating backend as well.
  /// </summary>
  public struct CrunchyVersion : LORVARELLib.Data.typeclasses.IStr, System.IEquatable<CrunchyVersion> {
    /// <summary>
    /// Wire value written after the `v` prefix on every backend log, so it must match what the
    /// backend expects.
    /// </summary>
    public readonly uint version;

    public CrunchyVersion(uint version) { this.version = version; }

    public bool Equals(CrunchyVersion other) { return version == other.version; }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is CrunchyVersion && Equals((CrunchyVersion) obj);
    }

    /// <summary>
    /// Hash is the raw value cast to int, so versions above int.MaxValue wrap to negative hashes
    /// but stay consistent with Equals.
    /// </summary>
    public override int GetHashCode() { return (int) version; }

    public static bool operator ==(CrunchyVersion left, CrunchyVersion right) { return left.Equals(right); }

    public static bool operator !=(CrunchyVersion left, CrunchyVersion right) { return !left.Equals(right); }

    public override string ToString() => $"{nameof(CrunchyVersion)}({version})";
    /// <summary>
    /// Plain digits with no prefix, e.g. version 2 gives "2"; asString is what goes into logs,
    /// unlike ToString.
    /// </summary>
    public string asString() => version.ToString();

    /// <summary>
    /// Defaults to version 1 even though the changelog lists version 2.
    /// </summary>
    public static readonly CrunchyVersion default_ = new CrunchyVersion(1);
  }
}
