// Stand-in for the Amazon Mobile Ads Java SDK (com.amazon.device.ads: AdSize, AdTargetingOptions,
// AdRegistration, AdError$ErrorCode) and the maker's Java wrapper over it
// (com.beltelor.amazon_wrapper: AmazonBanner, AmazonInterstitial, listener IAdListener). Once an app
// key is registered, a load reports onAdLoaded a frame later, else NO_FILL; a shown interstitial is
// dismissed a frame later.
using System.Runtime.CompilerServices;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

static class AmazonAdsStandIn {
  static string appKey;

  static void later(System.Action a) => ASync.AfterXFrames(1, a);
  static void call(object listener, string method, params object[] args) {
    AdStandIns.log("Amazon", method);
    ((AndroidJavaProxy) listener).Invoke(method, args);
  }

  static readonly JavaStandIn errorCodes = new JavaStandIn("com.amazon.device.ads.AdError$ErrorCode");

  static void loadInto(object listener, System.Action onLoaded) => later(() => {
    if (string.IsNullOrEmpty(appKey))
      call(listener, "onAdFailedToLoad", errorCodes.fields["NO_FILL"], "No ad key registered");
    else { onLoaded(); call(listener, "onAdLoaded"); }
  });

  [ModuleInitializer]
  internal static void register() {
    foreach (var c in new[] { "NETWORK_ERROR", "NETWORK_TIMEOUT", "NO_FILL", "INTERNAL_ERROR", "REQUEST_ERROR" })
      errorCodes.fields[c] = new JavaStandIn(errorCodes.className) { methods = { ["name"] = a => c } };
    AndroidJava.register(errorCodes);
    var sizes = new JavaStandIn("com.amazon.device.ads.AdSize");
    foreach (var s in new[] { "SIZE_320x50", "SIZE_300x250", "SIZE_600x90", "SIZE_728x90", "SIZE_1024x50", "SIZE_AUTO", "SIZE_AUTO_NO_SCALE" })
      sizes.fields[s] = new JavaStandIn(sizes.className) { fields = { ["name"] = s } };
    AndroidJava.register(sizes);
    AndroidJava.register(new JavaStandIn("com.amazon.device.ads.AdTargetingOptions") {
      construct = args => {
        var o = new JavaStandIn("com.amazon.device.ads.AdTargetingOptions");
        // Floor price and geolocation are dropped, so these calls only hand back the same options
        // object for chaining; the SDK keeps both for its ad requests.
        o.methods["setFloorPrice"] = a => o;
        o.methods["enableGeoLocation"] = a => o;
        return o;
      }
    });
    // Logging and testing do nothing in this stub, while the SDK turns on its logs and test ads;
    // here a load succeeds exactly when a non-empty app key was set.
    AndroidJava.register(new JavaStandIn("com.amazon.device.ads.AdRegistration") { methods = {
      ["setAppKey"] = a => appKey = (string) a[0],
      ["enableLogging"] = a => null,
      ["enableTesting"] = a => null,
      ["registerApp"] = a => null
    } });
    // AmazonBanner(activity, isTopBanner, listener, adSize, options, timeoutMillis)
    AndroidJava.register(new JavaStandIn("com.beltelor.amazon_wrapper.AmazonBanner") {
      construct = args => {
        var visible = false;
        var b = new JavaStandIn("com.beltelor.amazon_wrapper.AmazonBanner");
        b.methods["load"] = a => { loadInto(args[2], () => { }); return null; };
        b.methods["setVisibility"] = a => { AdStandIns.log("Amazon", (bool) a[0] ? "banner shown" : "banner hidden"); return visible = (bool) a[0]; };
        b.methods["destroy"] = a => visible = false;
        return b;
      }
    });
    // AmazonInterstitial(activity, listener, options, timeoutMillis)
    AndroidJava.register(new JavaStandIn("com.beltelor.amazon_wrapper.AmazonInterstitial") {
      construct = args => {
        var ready = false;
        var i = new JavaStandIn("com.beltelor.amazon_wrapper.AmazonInterstitial");
        i.methods["load"] = a => { loadInto(args[1], () => ready = true); return null; };
        i.methods["isReady"] = a => ready;
        i.methods["show"] = a => {
          if (!ready) return false;
          ready = false;
          AdStandIns.log("Amazon", "interstitial shown");
          later(() => call(args[1], "onAdDismissed"));
          return true;
        };
        return i;
      }
    });
  }
}
