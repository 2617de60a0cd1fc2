using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Android {
  /// <summary>The values of android.util.Log's priorities, as Java takes them.</summary>
  public enum AndroidLogLevel { Verbose = 2, Debug = 3, Info = 4, Warn = 5, Error = 6, Assert = 7 }

  public static class AndroidLogLevels {
    public static readonly IEnumerable<AndroidLogLevel> levels = System.Enum.GetValues<AndroidLogLevel>();
  }
}
