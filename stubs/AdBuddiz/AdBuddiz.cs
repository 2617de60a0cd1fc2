// Stand-in for the AdBuddiz Unity plug-in: binding, interstitial manager and rewarded video
// manager. Caching succeeds a frame later; a shown ad is shown and hidden; a shown rewarded video
// completes a frame later.
using System;
using com.beltelor.LORVARELLib.Concurrent;

public static class AdBuddizBinding {
  public enum ABLogLevel { Info, Debug, Error }

  static bool hasPublisherKey, adCached;

  /// <summary>
  /// The log level, the iOS key and test mode are ignored here, and only the Android key decides
  /// whether ads cache or videos fetch; the plug-in applies the log level, uses the iOS key on iOS
  /// and serves test ads in test mode.
  /// </summary>
  public static void SetLogLevel(ABLogLevel level) { }
  public static void SetAndroidPublisherKey(string key) => hasPublisherKey = !string.IsNullOrEmpty(key);
  public static void SetIOSPublisherKey(string key) { }
  public static void SetTestModeActive() { }

  public static void CacheAds() => ASync.AfterXFrames(1, () => {
    if (!hasPublisherKey) return;
    adCached = true;
    AdStandIns.log("AdBuddiz", "ad cached");
    AdBuddizManager.didCacheAd?.Invoke();
  });

  public static bool IsReadyToShowAd() => adCached;

  public static void ShowAd() {
    if (!adCached) { AdBuddizManager.didFailToShowAd?.Invoke("NO_MORE_AVAILABLE_ADS"); return; }
    adCached = false;
    AdStandIns.log("AdBuddiz", "ad shown");
    AdBuddizManager.didShowAd?.Invoke();
    ASync.AfterXFrames(1, () => {
      AdStandIns.log("AdBuddiz", "ad hidden");
      AdBuddizManager.didHideAd?.Invoke();
    });
  }

  public static class RewardedVideo {
    static bool fetched;

    public static void Fetch() => ASync.AfterXFrames(1, () => {
      if (!hasPublisherKey) { AdBuddizRewardedVideoManager.didFail?.Invoke("UNSUPPORTED_DEVICE"); return; }
      fetched = true;
      AdStandIns.log("AdBuddiz", "rewarded video fetched");
      AdBuddizRewardedVideoManager.didFetch?.Invoke();
    });

    public static bool IsReadyToShow() => fetched;

    public static void Show() {
      if (!fetched) { AdBuddizRewardedVideoManager.didFail?.Invoke("NO_MORE_AVAILABLE_ADS"); return; }
      fetched = false;
      AdStandIns.log("AdBuddiz", "rewarded video shown");
      ASync.AfterXFrames(1, () => {
        AdStandIns.log("AdBuddiz", "rewarded video completed");
        AdBuddizRewardedVideoManager.didComplete?.Invoke();
      });
    }
  }
}

public static class AdBuddizManager {
  public static Action didCacheAd, didClick, didHideAd, didShowAd;
  public static Action<string> didFailToShowAd;
}

public static class AdBuddizRewardedVideoManager {
  public delegate void DidComplete();
  public delegate void DidNotComplete();
  public static Action didFetch;
  public static DidComplete didComplete;
  public static DidNotComplete didNotComplete;
  public static Action<string> didFail;
}
