// Stand-in for the Appnext Android SDK: com.appnext.ads.interstitial.Interstitial and
// com.appnext.ads.fullscreen.RewardedVideo (made with an activity and a placement id; the
// setOn...Callback setters, loadAd, isAdLoaded, showAd) and the error names of
// com.appnext.core.AppnextError. An ad of a non-empty placement id loads a frame later, else fails
// with NO_ADS; a shown ad opens, a video ends, and it is closed a frame later.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using static AdStandIns;

static class AppNextStandIn {
  static readonly string[] errors = {
    "CONNECTION_ERROR", "SLOW_CONNECTION", "AD_NOT_READY", "NO_ADS", "INTERNAL_ERROR", "NO_MARKET", "TIMEOUT"
  };

  static JavaStandIn ad(string className, object[] args) {
    var callbacks = new Dictionary<string, object>();
    void on(string setter, string method, params object[] a) {
      log("Appnext", $"{className} {args[1]} {method}");
      if (callbacks.TryGetValue(setter, out var l)) call(l, method, a);
    }
    var placementId = (string) args[1];
    var loaded = false;
    var o = new JavaStandIn(className);
    foreach (var setter in new[] {
      "setOnAdClickedCallback", "setOnAdClosedCallback", "setOnAdErrorCallback", "setOnAdLoadedCallback",
      "setOnAdOpenedCallback", "setOnVideoEndedCallback"
    }) {
      var s = setter;
      o.methods[s] = a => callbacks[s] = a[0];
    }
    o.methods["loadAd"] = a => {
      later(() => {
        loaded = !string.IsNullOrEmpty(placementId);
        if (loaded) on("setOnAdLoadedCallback", "adLoaded");
        else on("setOnAdErrorCallback", "adError", "NO_ADS");
      });
      return null;
    };
    o.methods["isAdLoaded"] = a => loaded;
    o.methods["showAd"] = a => {
      if (!loaded) { on("setOnAdErrorCallback", "adError", "AD_NOT_READY"); return null; }
      loaded = false;
      on("setOnAdOpenedCallback", "adOpened");
      later(() => {
        on("setOnVideoEndedCallback", "videoEnded");
        on("setOnAdClosedCallback", "onAdClosed");
      });
      return null;
    };
    return o;
  }

  [ModuleInitializer]
  internal static void register() {
    var errorClass = new JavaStandIn("com.appnext.core.AppnextError");
    foreach (var e in errors) errorClass.fields[e] = e;
    AndroidJava.register(errorClass);
    foreach (var c in new[] { "com.appnext.ads.interstitial.Interstitial", "com.appnext.ads.fullscreen.RewardedVideo" }) {
      var name = c;
      AndroidJava.register(new JavaStandIn(name) { construct = args => ad(name, args) });
    }
  }
}
