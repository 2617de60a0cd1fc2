/*
 * Adds string helpers for trimming to a length, testing for emptiness and parsing numbers into an
 * Either instead of throwing.
 */
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class StringExts {
    /// <summary>At most length characters, kept from the start, or from the end when fromRight.</summary>
    public static string trimTo(this string s, int length, bool fromRight = false) =>
      s.Length <= length ? s : fromRight ? s.Substring(s.Length - length) : s.Substring(0, length);

    /// <summary>
    /// Reads Length directly, so s must not be null.
    /// </summary>
    public static bool isEmpty(this string s) => s.Length == 0;

    /// <summary>
    /// Left carries a message on failure, e.g. "12a" gives Left("can't parse '12a' as int").
    /// </summary>
    public static Either<string, int> parseInt(this string s) =>
      int.TryParse(s, out var i) ? new Either<string, int>(i) : new Either<string, int>($"can't parse '{s}' as int");

    public static Either<string, long> parseLong(this string s) =>
      long.TryParse(s, out var l) ? new Either<string, long>(l) : new Either<string, long>($"can't parse '{s}' as long");
  }
}
