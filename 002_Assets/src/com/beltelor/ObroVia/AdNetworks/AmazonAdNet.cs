/*
 * Wraps Amazon's Android ads SDK through Java bindings and exposes it to the rest of the game as
 * an ad network factory. The initializer turns on test mode and logging when they are enabled and
 * registers the app and its key. It also adds debug console entries and keeps only the Amazon
 * config for later use. Each banner or interstitial request then builds a fresh listener, a Java
 * wrapper object and a `Subject` of cache results fed by that listener, and passes all three to
 * the shared standard helpers. The classes at the end turn config strings into the `AmazonAdSize`
 * enum and map that enum onto the SDK's Java size constants.
 */
using System;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Ads;
using com.beltelor.LORVARELLib.Android.Bindings;
using com.beltelor.LORVARELLib.Android.Bindings.android.content;
using com.beltelor.LORVARELLib.Android.Bindings.java.lang;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.ObroVia.Configuration;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  public class AmazonAdNet : AdNetworkProviderHelpers {
    /// <summary>
    /// Passed in milliseconds as the last constructor argument of both Java wrappers, so 30 seconds
    /// becomes 30000.
    /// </summary>
    private static readonly Duration DEFAULT_TIMEOUT = 30.seconds();
    public const AdNetwork NETWORK = AdNetwork.Amazon;

    /// <summary>
    /// Holds what the initializer builds once, so every banner or interstitial created later shares
    /// the same config; each gets a listener of its own.
    /// </summary>
    private struct FactoryData {
      public readonly AmazonCfg cfg;

      public FactoryData(AmazonCfg cfg) {
        this.cfg = cfg;
      }
    }

    /// <summary>
    /// Wraps a Java `AdError$ErrorCode` value; each of the five static fields is built through
    /// `builder` from its Java constant name.
    /// </summary>
    public sealed class ErrorCode : com.beltelor.LORVARELLib.Android.Bindings.java.lang.Enum {
      public ErrorCode(AndroidJavaObject java) : base(java) {}

      private static readonly EnumBuilder<ErrorCode> builder = EnumBuilder.a(
        "com.amazon.device.ads.AdError$ErrorCode",
        jo => new ErrorCode(jo)
      );

      public static readonly ErrorCode
        NETWORK_ERROR = builder.a("NETWORK_ERROR"),
        NETWORK_TIMEOUT = builder.a("NETWORK_TIMEOUT"),
        NO_FILL = builder.a("NO_FILL"),
        INTERNAL_ERROR = builder.a("INTERNAL_ERROR"),
        REQUEST_ERROR = builder.a("REQUEST_ERROR");
    }

    public class AdSizeJava : Binding {
      public static readonly AdSizeJava
        SIZE_320x50, SIZE_300x250, SIZE_600x90, SIZE_728x90, SIZE_1024x50,
        SIZE_AUTO, SIZE_AUTO_NO_SCALE;

      /// <summary>
      /// Runs once, on first use of `AdSizeJava`, and reads all seven static fields of the Java
      /// `AdSize` class. The `using` disposes only the class handle; each field object stays in its
      /// own wrapper.
      /// </summary>
      static AdSizeJava() {
        using (var klass = Droid.javaClass("com.amazon.device.ads.AdSize")) {
          SIZE_320x50 = new AdSizeJava(Droid.gsjo(klass, "SIZE_320x50"));
          SIZE_300x250 = new AdSizeJava(Droid.gsjo(klass, "SIZE_300x250"));
          SIZE_600x90 = new AdSizeJava(Droid.gsjo(klass, "SIZE_600x90"));
          SIZE_728x90 = new AdSizeJava(Droid.gsjo(klass, "SIZE_728x90"));
          SIZE_1024x50 = new AdSizeJava(Droid.gsjo(klass, "SIZE_1024x50"));
          SIZE_AUTO = new AdSizeJava(Droid.gsjo(klass, "SIZE_AUTO"));
          SIZE_AUTO_NO_SCALE = new AdSizeJava(Droid.gsjo(klass, "SIZE_AUTO_NO_SCALE"));
        }
      }

      /// <summary>
      /// Private, so the seven static fields are the only instances.
      /// </summary>
      private AdSizeJava(AndroidJavaObject java) : base(java) { }
    }

    public class AdTargetingOptions : Binding {
      /// <summary>
      /// Each instance creates its own Java `AdTargetingOptions`, and the two setters call through
      /// to that object.
      /// </summary>
      public AdTargetingOptions() : base(
        new AndroidJavaObject("com.amazon.device.ads.AdTargetingOptions")) { }

      public void setFloorPrice(long floorPrice) =>
        Droid.cjo(java, "setFloorPrice", floorPrice);

      public void enableGeoLocation(bool enable) =>
        Droid.cjo(java, "enableGeoLocation", enable);

      /// <summary>
      /// Every banner and interstitial in this file passes this single instance's Java object. A
      /// setter called on it would therefore change the options for all of them.
      /// </summary>
      public static readonly AdTargetingOptions defaultOptions = new AdTargetingOptions();
    }

    private static class AdRegistration {
      private static readonly AndroidJavaClass klass;

      static AdRegistration() {
        // The class handle is looked up once, on first use of `AdRegistration`, and every static
        // call below goes through it.
        klass = Droid.jc("com.amazon.device.ads.AdRegistration");
      }

      public static void setAppKey(string key) => klass.CallStatic("setAppKey", key);

      public static void enableLogging(bool enable) => klass.CallStatic("enableLogging", enable);

      public static void enableTesting(bool enable) => klass.CallStatic("enableTesting", enable);

      /// <summary>
      /// Hands the SDK the Java object behind the wrapped `Context`.
      /// </summary>
      public static void registerApp(Context context) => klass.CallStatic("registerApp", context.java);
    }

    /// <summary>
    /// Adapts the Java listener interface named in the constructor to C# events. Each private `on*`
    /// method forwards through `invoke` to the event of the same name. The failure callback first
    /// wraps the raw Java error object as `ErrorCode`.
    /// </summary>
    public class AmazonAdListener : BaseAdListener {
      public AmazonAdListener() : base("com.beltelor.amazon_wrapper.IAdListener") { }

      public event Act<ErrorCode, string> adFailedToLoad;
      public event Action adLoaded, adExpanded, adCollapsed, adDismissed, adResized, adExpired;

      private void onAdLoaded() => invoke(() => adLoaded);
      private void onAdFailedToLoad(AndroidJavaObject errorCode, string message) =>
        invoke(() => adFailedToLoad, new ErrorCode(errorCode), message);
      private void onAdExpanded() => invoke(() => adExpanded);
      private void onAdCollapsed() => invoke(() => adCollapsed);
      private void onAdDismissed() => invoke(() => adDismissed);
      private void onAdResized() => invoke(() => adResized);
      private void onAdExpired() => invoke(() => adExpired);
    }

    /// <summary>
    /// Creates the Java-side banner from the current activity, the position flag, the listener, the
    /// Java size constant, the targeting options and the timeout in milliseconds.
    /// </summary>
    class AmazonBanner : StandardBanner {
      public AmazonBanner(
        bool isTopBanner, AmazonAdListener listener, AmazonAdSize adSize, AdTargetingOptions opts
      ) : base(Droid.javaObject(
        "com.beltelor.amazon_wrapper.AmazonBanner",
        AndroidActivity.current.java,
        isTopBanner,
        listener,
        adSize.toJava().java,
        opts.java,
        DEFAULT_TIMEOUT.millis
        )) { }
    }

    class AmazonInterstitial : StandardInterstitial {
      /// <summary>
      /// Same as the banner but without a position or size.
      /// </summary>
      public AmazonInterstitial(AmazonAdListener listener, AdTargetingOptions opts) : base(Droid.javaObject(
        "com.beltelor.amazon_wrapper.AmazonInterstitial",
        AndroidActivity.current.java, listener, opts.java, DEFAULT_TIMEOUT.millis
      )) { }
    }

    /// <summary>
    /// Registered for Android only, and provides banners and interstitials.
    /// </summary>
    public static readonly AdNetworkProvider.IFactory factory =
      new AdNetworkProvider.Factory<FactoryData>(
        network: AdNetwork.Amazon,
        supportedPlatforms: new[] { RuntimePlatform.Android },
        initializer: initData => {
          var cfg = initData.cfg;
          var amazonCfg = cfg.amazon;

          // Both flags can only be switched on here, never off. They are set before `registerApp`
          // and `setAppKey` run.
          if (ObroVia.adNetworkTestMode.value) AdRegistration.enableTesting(true);
          if (ObroVia.adNetworkLogging.value) AdRegistration.enableLogging(true);

          AdRegistration.registerApp(AndroidActivity.current);
          AdRegistration.setAppKey(amazonCfg.appKey);

          // The console's ads share these listeners; the waterfall's ads have their own, so no
          // console ad's events reach their cache results.
          var bannerListener = new AmazonAdListener();
          var interstitialListener = new AmazonAdListener();
          if (ObroVia.adNetworkLogging.value) {
            setupDebugListeners("banner", bannerListener);
            setupDebugListeners("interstitial", interstitialListener);
          }

          // Runs on every console show with a fresh registrar. `isTopBanner` and `bannerSize` are
          // locals of that run, so picks last only for that showing and start again as bottom and
          // `SIZE_AUTO_NO_SCALE`.
          DConsole.instance.onShow += dc => {
            var registrar = dc.registrarFor(NETWORK.ToString());
            bool isTopBanner = false;
            // One entry per value in `DConsole.bools`; each lambda captures its own `b`, so
            // pressing `top banner=True` sets `true`.
            foreach (var b in DConsole.bools) {
              registrar.register($"top banner={b}", () => { isTopBanner = b; });
            }

            var bannerSize = AmazonAdSize.SIZE_AUTO_NO_SCALE;
            // One entry per `AmazonAdSize` value. Choosing one replaces the size used by the next
            // console banner.
            foreach (var s in EnumUtils.GetValues<AmazonAdSize>())
              registrar.register($"size={s}", () => bannerSize = s);

            // The factory lambda reads `isTopBanner` and `bannerSize` when the banner entry runs,
            // not when it is registered. Picks made first therefore apply.
            registerBannerDConsole(
              registrar, "banner", () => new AmazonBanner(
                isTopBanner, bannerListener, bannerSize, AdTargetingOptions.defaultOptions
              )
            );

            registerInterstitialDConsole(
              registrar, "interstitial", () => new AmazonInterstitial(
                interstitialListener, AdTargetingOptions.defaultOptions
              )
            );
          };

          // Only the Amazon config is carried into `FactoryData`; the console listeners stay
          // captured by the `onShow` handler.
          return createData(new FactoryData(amazonCfg));
        }, createBannerFns: (data, type) => {
          // Only `BannerCfg.Type.Top` gives a top banner; any other type gives a bottom one.
          var isTop = type == BannerCfg.Type.Top;
          // A listener per banner, so it reports only this banner's events.
          var bannerListener = new AmazonAdListener();
          if (ObroVia.adNetworkLogging.value) setupDebugListeners("banner", bannerListener);
          var banner = new AmazonBanner(
            isTop, bannerListener, data.cfg.bannerSize, AdTargetingOptions.defaultOptions
          );
          // Fed by `registerListeners` from this banner's own listener and handed, with the
          // banner, to `standardBannerFns`.
          var cacheResult = new Subject<CacheResult>();
          registerListeners(bannerListener, cacheResult);
          return standardBannerFns(NETWORK, banner, cacheResult);
        }, createInterstitialFns: (data) => {
          // Same construction as the banner path, with a new listener, `Subject` and wrapper for
          // every interstitial.
          var interstitialListener = new AmazonAdListener();
          if (ObroVia.adNetworkLogging.value) setupDebugListeners("interstitial", interstitialListener);
          var interstitial = new AmazonInterstitial(interstitialListener, AdTargetingOptions.defaultOptions);
          var cacheResult = new Subject<CacheResult>();
          registerListeners(interstitialListener, cacheResult);
          return standardInterstitialFns(NETWORK, interstitial, cacheResult);
        }
      );

    /// <summary>
    /// Adds a logging handler to every listener event, prefixed with `banner` or `interstitial`.
    /// These handlers sit alongside any existing ones rather than replacing them.
    /// </summary>
    static void setupDebugListeners(string prefix, AmazonAdListener listener) {
      listener.adCollapsed += logger0(NETWORK, $"{prefix} adCollapsed");
      listener.adDismissed += logger0(NETWORK, $"{prefix} adDismissed");
      listener.adExpanded += logger0(NETWORK, $"{prefix} adExpanded");
      listener.adLoaded += logger0(NETWORK, $"{prefix} adLoaded");
      listener.adResized += logger0(NETWORK, $"{prefix} adResized");
      listener.adExpired += logger0(NETWORK, $"{prefix} adExpired");
      listener.adFailedToLoad += (error, msg) =>
        log0(NETWORK, $"{prefix} adFailedToLoad | {error} | {msg}");
    }

    /// <summary>
    /// Maps only three events to cache results: a load failure to `Fail`, expiry to `Disposed` and
    /// a load to `Ad`. Expanded, collapsed, dismissed and resized push nothing.
    /// </summary>
    static void registerListeners(
      AmazonAdListener adListener, Subject<CacheResult> cacheResult
    ) {
      adListener.adFailedToLoad += (error, msg) => cacheResult.push(CacheResult.Fail);
      adListener.adExpired += () => cacheResult.push(CacheResult.Disposed);
      adListener.adLoaded += () => cacheResult.push(CacheResult.Ad);
    }
  }

  public static class AmazonAdSize_ {
    /// <summary>
    /// Exact, case-sensitive match on config strings. For example, `"728x90"` gives `SIZE_728x90`,
    /// `"auto_scale_width"` gives `SIZE_AUTO`, and `"auto"` or `"728X90"` give `None`.
    /// </summary>
    public static Option<AmazonAdSize> parse(string size) {
      switch (size) {
        case "320x50": return AmazonAdSize.SIZE_320x50.some();
        case "300x250": return AmazonAdSize.SIZE_300x250.some();
        case "600x90": return AmazonAdSize.SIZE_600x90.some();
        case "728x90": return AmazonAdSize.SIZE_728x90.some();
        case "1024x50": return AmazonAdSize.SIZE_1024x50.some();
        case "auto_scale_width": return AmazonAdSize.SIZE_AUTO.some();
        case "auto_no_scale": return AmazonAdSize.SIZE_AUTO_NO_SCALE.some();
        default: return Option<AmazonAdSize>.None;
      }
    }

    /// <summary>
    /// Runs `parse` after the plain string parser, so only the seven strings above yield a size.
    /// </summary>
    public static Config.Parser<AmazonAdSize> parser =
      Config.stringParser.flatMap<AmazonAdSize>(parse);
  }

  public static class AmazonAdSizeExts {
    /// <summary>
    /// One case per enum member. The default is reached only by a value outside the seven, such as
    /// a cast integer, which is passed with the enum name to `F.matchErr`.
    /// </summary>
    public static AmazonAdNet.AdSizeJava toJava(this AmazonAdSize adSize) {
      switch (adSize) {
        case AmazonAdSize.SIZE_320x50: return AmazonAdNet.AdSizeJava.SIZE_320x50;
        case AmazonAdSize.SIZE_300x250: return AmazonAdNet.AdSizeJava.SIZE_300x250;
        case AmazonAdSize.SIZE_600x90: return AmazonAdNet.AdSizeJava.SIZE_600x90;
        case AmazonAdSize.SIZE_728x90: return AmazonAdNet.AdSizeJava.SIZE_728x90;
        case AmazonAdSize.SIZE_1024x50: return AmazonAdNet.AdSizeJava.SIZE_1024x50;
        case AmazonAdSize.SIZE_AUTO: return AmazonAdNet.AdSizeJava.SIZE_AUTO;
        case AmazonAdSize.SIZE_AUTO_NO_SCALE: return AmazonAdNet.AdSizeJava.SIZE_AUTO_NO_SCALE;
        default: return F.matchErr<AmazonAdNet.AdSizeJava>("AmazonAdSize", adSize.ToString());
      }
    }
  }
}
