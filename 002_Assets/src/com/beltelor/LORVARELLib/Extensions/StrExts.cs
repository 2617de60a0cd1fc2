using com.beltelor.LORVARELLib.Data;

namespace com.beltelor.LORVARELLib.Extensions {
  /// <summary>Values as they are written into URLs and logs.</summary>
  public static class StrExts {
    public static string s(this string v) => v;
    public static string s(this int v) => v.ToString();
    public static string s(this long v) => v.ToString();
    public static string s(this Url v) => v.url;
  }
}
