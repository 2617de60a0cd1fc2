/*
 * Gives fetch report states their lower-case, hyphenated report names, and builds an AdFetchReport
 * that sends each network and state to analytics as an ad fetch event for one fixed ad type.
 */
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  public static class AdFetchReportState_ {
    public static readonly Str<AdFetchReportState> str = new Str.LambdaStr<AdFetchReportState>(s => {
      switch (s) {
        case AdFetchReportState.Start: return "start";
        case AdFetchReportState.Delayed: return "delayed";
        case AdFetchReportState.Done: return "done";
        case AdFetchReportState.Fail: return "fail";
        case AdFetchReportState.NoFill: return "no-fill";
        case AdFetchReportState.AdExpired: return "ad-expired";
        case AdFetchReportState.IllegalStateSwitch: return "illegal-state-switch";
        // A state outside the listed ones goes to F.matchErr instead of getting a name.
        default: return F.matchErr<string>(nameof(AdFetchReportState), s.ToString());
      }
    });
  }
}

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  public static class AdFetchReport_ {
    /// <summary>
    /// The ad type is fixed here; each later call supplies only the network and the state.
    /// </summary>
    public static AdFetchReport create(Analytics.CyteRo analytics, AdType type) =>
      (network, state) => analytics.report(new Analytics.AE_LORVARELAds_AdFetch(network, type, state));
  }
}
