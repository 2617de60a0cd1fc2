using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.Configuration {
  public struct AdmobCfg {
    public readonly string interstitialId, bannerId;
    /// <summary>
    /// None means the config gave no value, which differs from an explicit false.
    /// </summary>
    public readonly Option<bool> childDirected;

    public AdmobCfg(string interstitialId, string bannerId, Option<bool> childDirected) {
      this.interstitialId = interstitialId;
      this.bannerId = bannerId;
      this.childDirected = childDirected;
    }

    public override string ToString() {
      return 
        $"{nameof(AdmobCfg)}["
        + $"{nameof(interstitialId)}: {interstitialId}, "
        + $"{nameof(bannerId)}: {bannerId}, "
        + $"{nameof(childDirected)}: {childDirected}"
        + "]";
    }
  }

  public struct AppodealCfg {
    public readonly string appKey;

    public AppodealCfg(string appKey) { this.appKey = appKey; }

    public override string ToString() => $"{nameof(AppodealCfg)}[{nameof(appKey)}: {appKey}]";
  }

  public struct AdBuddizCfg {
    public readonly string publisherKey;

    public AdBuddizCfg(string publisherKey) { this.publisherKey = publisherKey; }

    public override string ToString() { return $"AdBuddiz[publisherKey: {publisherKey}]"; }
  }

  public struct OGuryCfg {
    public readonly bool eulaAtInit;
    /// <summary>
    /// Despite the name, this is a Duration and not a raw number of seconds.
    /// </summary>
    public readonly Duration maxWaitForAdSeconds;

    public OGuryCfg(bool eulaAtInit, Duration maxWaitForAdSeconds) {
      this.eulaAtInit = eulaAtInit;
      this.maxWaitForAdSeconds = maxWaitForAdSeconds;
    }

    public override string ToString() {
      return 
        "OGury[" 
        + $"{nameof(eulaAtInit)}: {eulaAtInit}" 
        + $"{nameof(maxWaitForAdSeconds)}: {maxWaitForAdSeconds}" 
        + "]";
    }
  }

  public struct UnityAdsCfg {
    public readonly string gameId, zoneId, incZoneId, incRewardKey;

    /// <summary>
    /// Fields are assigned in reverse order; the order has no effect because each is independent.
    /// </summary>
    public UnityAdsCfg(string gameId, string zoneId, string incZoneId, string incRewardKey) {
      this.incRewardKey = incRewardKey;
      this.incZoneId = incZoneId;
      this.zoneId = zoneId;
      this.gameId = gameId;
    }

    public override string ToString() {
      return $"UnityAds[gameId: {gameId}, zoneId: {zoneId}, incZoneId: {incZoneId}, incRewardKey: {incRewardKey}]";
    }
  }

  /// <summary>
  /// Has no ToString override, so printing it shows only the default struct text.
  /// </summary>
  public struct AppLovinCfg {
    public readonly string sdkKey;
    public AppLovinCfg(string sdkKey) { this.sdkKey = sdkKey; }
  }

  public struct FlyMobCfg {
    /// <summary>
    /// An integer, unlike the string IDs the other networks use.
    /// </summary>
    public readonly int interstitialZoneId;
    public readonly bool coppa, doNotTrack;

    public FlyMobCfg(int interstitialZoneId, bool coppa, bool doNotTrack) {
      this.interstitialZoneId = interstitialZoneId;
      this.coppa = coppa;
      this.doNotTrack = doNotTrack;
    }

    public override string ToString() =>
      $"{nameof(FlyMobCfg)}["
      + $"{nameof(interstitialZoneId)}: {interstitialZoneId}, "
      + $"{nameof(coppa)}: {coppa}, "
      + $"{nameof(doNotTrack)}: {doNotTrack} "
      + "]";
  }
}
