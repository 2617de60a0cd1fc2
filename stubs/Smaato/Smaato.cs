// Stand-in for the Smaato Android SDK: com.smaato.soma.bannerutilities.BannerAnimator, the maker's
// banner wrapper com.beltelor.smaato.banner.Banner, com.smaato.soma.interstitial.Interstitial and
// com.smaato.soma.video.Video (their ad and user settings, asyncLoadNewBanner, show). An ad with a
// publisher id and an ad space id above 0 loads a frame later, else has no fill (a banner) or fails
// to load; a shown interstitial or video is closed a frame later.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using static AdStandIns;

static class SmaatoStandIn {
  static JavaStandIn settings(string className, params string[] setters) {
    var s = new JavaStandIn(className);
    foreach (var m in setters) s.methods[m] = a => null;
    return s;
  }

  // Interstitial(activity) and Video(activity): the listener and ids are set after construction.
  static JavaStandIn fullscreen(string className, string listenerSetter) {
    object listener = null;
    long publisherId = 0, adSpaceId = 0;
    var adSettings = settings(className + "$AdSettings");
    adSettings.methods["setPublisherId"] = a => publisherId = Convert.ToInt64(a[0]);
    adSettings.methods["setAdspaceId"] = a => adSpaceId = Convert.ToInt64(a[0]);
    var ad = interstitial(
      className, true, () => call(listener, "onReadyToShow"), null,
      () => call(listener, "onWillShow"), () => call(listener, "onWillClose")
    );
    var load = ad.methods["load"];
    ad.methods["asyncLoadNewBanner"] = a => {
      if (publisherId > 0 && adSpaceId > 0) return load(a);
      later(() => call(listener, "onFailedToLoadAd"));
      return null;
    };
    ad.methods["isInterstitialReady"] = ad.methods["isReady"];
    ad.methods[listenerSetter] = a => listener = a[0];
    ad.methods["getAdSettings"] = a => adSettings;
    ad.methods["getUserSettings"] = a => settings(className + "$UserSettings", "setCOPPA", "setSearchQuery", "setKeywordList");
    return ad;
  }

  [ModuleInitializer]
  internal static void register() {
    var animator = settings("com.smaato.soma.bannerutilities.BannerAnimator", "setUnity");
    AndroidJava.register(new JavaStandIn(animator.className) { methods = { ["getInstance"] = a => animator } });
    // Banner(activity, publisherId, adSpaceId, isTopBanner, size, enableCoppa, stateListener, adListener)
    const string bannerClass = "com.beltelor.smaato.banner.Banner";
    AndroidJava.register(new JavaStandIn(bannerClass) {
      construct = args => {
        var b = banner(
          bannerClass, (int) args[1] > 0 && (int) args[2] > 0,
          () => call(args[7], "onBannerReady"), () => call(args[7], "onBannerNoFill")
        );
        foreach (var m in new[] { "setLocationUpdateEnabled", "setAutoReloadEnabled", "setAutoReloadFrequency", "setKeywordList", "setSearchQuery" })
          b.methods[m] = a => null;
        return b;
      }
    });
    const string interstitialClass = "com.smaato.soma.interstitial.Interstitial", videoClass = "com.smaato.soma.video.Video";
    AndroidJava.register(new JavaStandIn(interstitialClass) { construct = args => fullscreen(interstitialClass, "setInterstitialAdListener") });
    AndroidJava.register(new JavaStandIn(videoClass) { construct = args => fullscreen(videoClass, "setVastAdListener") });
  }
}
