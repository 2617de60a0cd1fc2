/*
 * Holds an optional analytics experiment name, with a ToString that prints it; no parser is
 * defined for it here.
 */
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Configuration {
  public struct AnalyticsData {
    public readonly Option<string> experimentName;

    public AnalyticsData(Option<string> experimentName) {
      this.experimentName = experimentName;
    }

    public override string ToString() => $"{nameof(AnalyticsData)}[" +
                                         $"{nameof(experimentName)}: {experimentName}" +
                                         "]";
  }
}
