// Stand-in for the InMobi Android SDK behind the maker's Java bridge com.lorvarel.inmobi.UnityBridge
// (statics init, getVersion, setLogLevel, setAgeGroup, setGender, createBanner, createInterstitial;
// listener com.lorvarel.inmobi.IUnityAdListener). After init with an account id, an ad of a
// placement id above 0 loads a frame later, else fails with NO_FILL (1); a shown interstitial or
// rewarded ad completes its reward action and is dismissed a frame later.
using System.Runtime.CompilerServices;
using UnityEngine;
using static AdStandIns;

static class InMobiStandIn {
  const string bridge = "com.lorvarel.inmobi.UnityBridge";
  static string accountId;

  [ModuleInitializer]
  internal static void register() => AndroidJava.register(new JavaStandIn(bridge) { methods = {
    ["init"] = a => accountId = (string) a[0],
    ["getVersion"] = a => "stand-in",
    ["setLogLevel"] = a => null,
    ["setAgeGroup"] = a => null,
    ["setGender"] = a => null,
    // createBanner(placementId, isTopBanner, width, height, refreshInterval, listener)
    ["createBanner"] = a => banner(
      bridge + "$Banner", fills((long) a[0]), () => call(a[5], "onAdReceived"), () => noFill(a[5])
    ),
    // createInterstitial(placementId, listener)
    ["createInterstitial"] = a => interstitial(
      bridge + "$Interstitial", fills((long) a[0]), () => call(a[1], "onAdLoadSucceeded"), () => noFill(a[1]),
      () => { call(a[1], "onAdWillDisplay"); call(a[1], "onAdDisplayed"); },
      () => { call(a[1], "onAdRewardActionCompleted"); call(a[1], "onAdDismissed"); }
    )
  } });

  static bool fills(long placementId) => !string.IsNullOrEmpty(accountId) && placementId > 0;
  static void noFill(object listener) => call(listener, "onAdLoadFailed", 1, "No fill");
}
