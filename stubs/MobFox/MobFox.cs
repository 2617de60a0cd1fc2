// Stand-in for the MobFox Android SDK: its interstitial com.mobfox.sdk.interstitialads.InterstitialAd
// (setListener, setInventoryHash, load, show) and the maker's banner wrapper
// com.beltelor.mobfox.LORVARELBanner (loads on creation; setVisibility, destroy). With a property
// (inventory hash) an ad loads a frame later, else the banner has no fill and the interstitial
// fails; a shown interstitial is closed a frame later.
using System.Runtime.CompilerServices;
using UnityEngine;
using static AdStandIns;

static class MobFoxStandIn {
  static JavaStandIn error(string message) =>
    new JavaStandIn("java.lang.Exception") { methods = { ["getMessage"] = a => message, ["toString"] = a => message } };

  [ModuleInitializer]
  internal static void register() {
    // LORVARELBanner(activity, listener, propertyId, width, height, isTopBanner)
    const string bannerClass = "com.beltelor.mobfox.LORVARELBanner";
    AndroidJava.register(new JavaStandIn(bannerClass) {
      construct = args => {
        JavaStandIn b = null;
        var filled = !string.IsNullOrEmpty((string) args[2]);
        b = banner(bannerClass, filled, () => call(args[1], "onBannerLoaded", b), () => call(args[1], "onNoFill", b));
        b.call("load", new object[0]);
        return b;
      }
    });
    const string interstitialClass = "com.mobfox.sdk.interstitialads.InterstitialAd";
    AndroidJava.register(new JavaStandIn(interstitialClass) {
      construct = args => {
        object listener = null;
        string hash = null;
        JavaStandIn i = null;
        i = interstitial(
          interstitialClass, true, () => call(listener, "onInterstitialLoaded", i), null,
          () => call(listener, "onInterstitialShown", i),
          () => { call(listener, "onInterstitialClosed", i); call(listener, "onInterstitialFinished"); }
        );
        var load = i.methods["load"];
        i.methods["load"] = a => {
          if (!string.IsNullOrEmpty(hash)) return load(a);
          later(() => call(listener, "onInterstitialFailed", i, error("No inventory hash")));
          return null;
        };
        i.methods["setListener"] = a => listener = a[0];
        i.methods["setInventoryHash"] = a => hash = (string) a[0];
        return i;
      }
    });
  }
}
