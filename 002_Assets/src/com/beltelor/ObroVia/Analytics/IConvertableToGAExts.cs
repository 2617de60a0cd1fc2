/*
 * Sends an analytics object to a GA client through whichever GA interfaces it implements.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;

namespace com.beltelor.ObroVia.Analytics {
  public static class IConvertableToGAExts {
    [PublicAPI]
    public static void submit(this IConvertableToGA convertable, IGAClient client) {
      foreach (var single in F.opt(convertable as IConvertableToGAEvent))
        client.Event(single.toGA());
      foreach (var multi in F.opt(convertable as IConvertableToGAEvents))
      foreach (var single in multi.toGA())
        client.Event(single);
      foreach (var per in F.opt(convertable as IConvertableToGAAppView)) {
        client.AppView(per.toGA());
      }
      foreach (var time in F.opt(convertable as IConvertableToGATiming)) {
        client.Timing(time.toGA());
      }
      foreach (var times in F.opt(convertable as IConvertableToGATimings))
      foreach (var time in times.toGA())
        client.Timing(time);
    }
  }
}
