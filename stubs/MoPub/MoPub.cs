// Stand-in for the MoPub Unity plug-in: the MoPub calls and MoPubManager's static events. A banner
// or interstitial asked for an ad unit id loads a frame later (an empty id fails); a shown
// interstitial is shown and dismissed a frame later.
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Concurrent;

public enum MoPubAdPosition { TopLeft, TopCenter, TopRight, Centered, BottomLeft, BottomCenter, BottomRight }

public static class MoPub {
  static readonly HashSet<string> bannerPlugins = new HashSet<string>(), interstitialPlugins = new HashSet<string>();
  static readonly HashSet<string> readyInterstitials = new HashSet<string>();
  public static readonly Dictionary<string, bool> bannersVisible = new Dictionary<string, bool>();

  static void later(Action a) => ASync.AfterXFrames(1, a);

  public static void loadBannerPluginsForAdUnits(string[] adUnitIds) => bannerPlugins.UnionWith(adUnitIds);
  public static void loadInterstitialPluginsForAdUnits(string[] adUnitIds) => interstitialPlugins.UnionWith(adUnitIds);

  public static void createBanner(string adUnitId, MoPubAdPosition position) {
    bannersVisible[adUnitId] = true;
    later(() => {
      if (string.IsNullOrEmpty(adUnitId) || !bannerPlugins.Contains(adUnitId)) MoPubManager.onAdFailedEvent?.Invoke(adUnitId);
      else {
        AdStandIns.log("MoPub", $"banner {adUnitId} loaded");
        // Every banner reports the same height of 50, whatever its size, while the MoPub plug-in
        // passes the height of the banner that loaded.
        MoPubManager.onAdLoadedEvent?.Invoke(50f);
      }
    });
  }

  public static void showBanner(string adUnitId, bool shouldShow) {
    if (!bannersVisible.ContainsKey(adUnitId)) return;
    bannersVisible[adUnitId] = shouldShow;
    AdStandIns.log("MoPub", $"banner {adUnitId} {(shouldShow ? "shown" : "hidden")}");
  }

  public static void requestInterstitialAd(string adUnitId) => later(() => {
    if (string.IsNullOrEmpty(adUnitId) || !interstitialPlugins.Contains(adUnitId)) {
      MoPubManager.onInterstitialFailedEvent?.Invoke(adUnitId);
      return;
    }
    readyInterstitials.Add(adUnitId);
    AdStandIns.log("MoPub", $"interstitial {adUnitId} loaded");
    MoPubManager.onInterstitialLoadedEvent?.Invoke(adUnitId);
  });

  public static void showInterstitialAd(string adUnitId) {
    if (!readyInterstitials.Remove(adUnitId)) return;
    AdStandIns.log("MoPub", $"interstitial {adUnitId} shown");
    MoPubManager.onInterstitialShownEvent?.Invoke(adUnitId);
    later(() => {
      AdStandIns.log("MoPub", $"interstitial {adUnitId} dismissed");
      MoPubManager.onInterstitialDismissedEvent?.Invoke(adUnitId);
    });
  }
}

public static class MoPubManager {
  public class RewardedVideoData {
    public string adUnitId, currencyType;
    public float amount;
    public override string ToString() => $"RewardedVideoData({adUnitId}, {currencyType}, {amount})";
  }

  public static Action<string>
    onAdClickedEvent, onAdCollapsedEvent, onAdExpandedEvent, onAdFailedEvent, onInterstitialClickedEvent,
    onInterstitialDismissedEvent, onInterstitialFailedEvent, onInterstitialLoadedEvent, onInterstitialShownEvent,
    onRewardedVideoLoadedEvent, onRewardedVideoFailedEvent, onRewardedVideoExpiredEvent, onRewardedVideoFailedToPlayEvent;
  public static Action<float> onAdLoadedEvent;
  public static Action<RewardedVideoData> onRewardedVideoReceivedRewardEvent;
}
