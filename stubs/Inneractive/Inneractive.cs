// Stand-in for the Inneractive Android SDK behind the maker's Java bridge
// com.beltelor.inneractive.UnityBridge (statics init, setLogLevel, setVideoTestMode, createBanner,
// createInterstitial; listeners ...banner.IUnityAdListener and ...interstitial.IUnityAdListener).
// After init, an ad of a non-empty app id loads a frame later, else fails with NO_FILL (0); a shown
// interstitial is shown and dismissed a frame later.
using System.Runtime.CompilerServices;
using UnityEngine;
using static AdStandIns;

static class InneractiveStandIn {
  const string bridge = "com.beltelor.inneractive.UnityBridge";
  static bool inited;

  [ModuleInitializer]
  internal static void register() => AndroidJava.register(new JavaStandIn(bridge) { methods = {
    ["init"] = a => inited = true,
    ["setLogLevel"] = a => null,
    ["setVideoTestMode"] = a => null,
    // createBanner(appId, isTopBanner, listener, refreshInterval, age, gender, zipCode, keywords)
    ["createBanner"] = a => banner(
      bridge + "$Banner", fills(a[0]), () => call(a[2], "loaded"), () => call(a[2], "failed", 0)
    ),
    // createInterstitial(appId, age, gender, zipCode, keywords, listener, isPortrait, skipMode)
    ["createInterstitial"] = a => interstitial(
      bridge + "$Interstitial", fills(a[0]), () => call(a[5], "loaded"), () => call(a[5], "failed", 0),
      () => call(a[5], "shown"), () => call(a[5], "dismissed")
    )
  } });

  static bool fills(object appId) => inited && !string.IsNullOrEmpty((string) appId);
}
