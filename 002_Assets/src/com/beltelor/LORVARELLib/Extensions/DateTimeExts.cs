using System;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class DateTimeExts {
    /// <summary>Whole seconds from now until the time; negative for a time in the past.</summary>
    public static long secondsFromNow(this DateTime time) => (long) (time - DateTime.Now).TotalSeconds;
  }
}
