using System.Collections.Generic;

namespace com.beltelor.ObroVia.Analytics {
  public struct CrunchyData {
    public readonly string type;

    /// <summary>
    /// Always use v2 format.
    /// </summary>
    public readonly IDictionary<string, string> crunchyExtraParams;

    public CrunchyData(string type, IDictionary<string, string> crunchyExtraParams) {
      this.type = type;
      this.crunchyExtraParams = crunchyExtraParams;
    }

    /// <remarks>
    /// Created for performance reasons so allocations aren't needed.
    /// </remarks>
    public static readonly IDictionary<string, string> emptyParams__doNotMutate =
      new Dictionary<string, string>();
  }
}
