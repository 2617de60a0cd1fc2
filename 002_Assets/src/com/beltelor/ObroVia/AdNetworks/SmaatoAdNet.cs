/*
 * Wraps the Smaato Android SDK as an ad network provider for banners and interstitials. The
 * factory's init step runs the one-time Java setup in lazyInit and builds listeners that the debug
 * console's ads share. It returns FactoryData holding the config and an RxRef that tracks whether
 * an interstitial is on screen. Each banner or interstitial the factory later creates gets its own
 * listeners and turns their events into CacheResult pushes, with Java calls routed through
 * AndroidActivity.runOnUI. SmaatoAd and the settings bindings forward config values to the Java ad
 * objects.
 */
using com.beltelor.ObroVia.Configuration;
using UnityEngine;
using System;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Ads;
using com.beltelor.LORVARELLib.Android.Bindings;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using static com.beltelor.ObroVia.AdNetworks.AdNetworkProvider;

namespace com.beltelor.ObroVia.AdNetworks {
  class SmaatoAdNet : AdNetworkProviderHelpers {
    /// <summary>
    /// Runs the Java-side setup at most once, on the first getM call; both this factory's init and
    /// the video factory's init call it, so whichever runs first does the work.
    /// </summary>
    public static readonly LazyVal<Unit> lazyInit = F.lazy(() => {
      Droid.callStatic_<AndroidJavaObject>(
        Droid.javaClass("com.smaato.soma.bannerutilities.BannerAnimator"), "getInstance"
      ).Call("setUnity", true);
      return F.unit;
    });

    /// <summary>
    /// Hides the base NETWORK, so the logger names, console registrar names and the factory below
    /// all use the Smaato value.
    /// </summary>
    public new const AdNetwork NETWORK = AdNetwork.Smaato;

    /// <summary>
    /// Config and state shared by every banner and interstitial made by one factory instance; each
    /// ad gets listeners of its own, so it sees only its own events.
    /// </summary>
    internal struct FactoryData {
      public readonly SmaatoCfg cfg;
      public readonly IRxRef<bool> interstitialShowing;

      public FactoryData(SmaatoCfg cfg, IRxRef<bool> interstitialShowing) {
        this.cfg = cfg;
        this.interstitialShowing = interstitialShowing;
      }
    }

    /** Registers debug console commands for ads, which have create(), load(), show() methods. */
    public static Ref<Future<A>> registerDConsole<A>(
      DConsoleRegistrar r, string name, Fn<Future<A>> create
    ) where A : SmaatoAd {
      // Starts unfulfilled, so Load and Show find no ad until Create has run; each Create replaces
      // the future, so later commands act on the newest ad only.
      var ad = Ref.a(Future<A>.unfulfilled);
      r.register($"Create {name}", () => ad.value = create());
      // Reads the future's current value each time a command runs, rather than capturing one ad at
      // registration.
      var hasSmaatoObj = new HasObjFn<A>(() => ad.value.value);
      r.register($"Load {name}", hasSmaatoObj, a => a.load());
      r.register($"Show {name}", hasSmaatoObj, a => a.show());
      // Returned so callers can query the same ad, as the Has interstitial? command does.
      return ad;
    }

    public class SmaatoBanner : StandardBanner {
      /// <summary>
      /// Size codes passed to the Java Banner constructor; isTablet picks which one.
      /// </summary>
      const int LEADERBOARD = 2;
      const int BANNER_320_50 = 0;

      /// <summary>
      /// Builds the banner on the Android UI thread; the future completes once the Java object
      /// exists.
      /// </summary>
      public static Future<SmaatoBanner> a(
        SmaatoCfg cfg, BannerCfg.Type type,
        SmaatoBannerStateListener stateListener, SmaatoBannerAdListener adListener
      ) => AndroidActivity.runOnUI(
        () => new SmaatoBanner(cfg, type, stateListener, adListener)
      );

      /// <summary>
      /// The bool argument is true only for the Top type, and both listeners are handed to the Java
      /// object so its events reach them.
      /// </summary>
      SmaatoBanner(
        SmaatoCfg cfg, BannerCfg.Type type,
        SmaatoBannerStateListener stateListener, SmaatoBannerAdListener adListener
      ) : base(new AndroidJavaObject(
        "com.beltelor.smaato.banner.Banner",
        AndroidActivity.current.java, cfg.publisherId, cfg.bannerAdSpaceId,
        type == BannerCfg.Type.Top,
        isTablet ? LEADERBOARD : BANNER_320_50, cfg.bannerEnableCoppa, stateListener, adListener
      )) {
        // Config values are applied right after the Java object is built, inside the UI-thread
        // call made by a().
        setLocationUpdateEnabled(cfg.locationUpdate);
        foreach (var keywords in cfg.bannerKeywordList) setKeywordList(keywords);
        foreach (var query in cfg.bannerSearchQuery) setSearchQuery(query);
      }

      public void setLocationUpdateEnabled(bool enabled) => java.Call("setLocationUpdateEnabled", enabled);

      public void setAutoReloadEnabled(bool autoReloadEnabled) => java.Call("setAutoReloadEnabled", autoReloadEnabled);

      public void setAutoReloadFrequency(int autoReloadFrequency) => java.Call("setAutoReloadFrequency", autoReloadFrequency);

      public void setKeywordList(string keywords) => java.Call("setKeywordList", keywords);

      public void setSearchQuery(string searchQuery) => java.Call("setSearchQuery", searchQuery);
    }

    public static IFactory Factory => factory;

    /// <summary>
    /// The init lambda returns the FactoryData that the banner and interstitial lambdas below
    /// receive as data.
    /// </summary>
    static readonly IFactory factory = new Factory<FactoryData>(
      NETWORK, new[] { RuntimePlatform.Android },
      initData => {
        lazyInit.getM();
        var config = initData.cfg;
        var interstitialListener = new SmaatoInterstitialAdListener();
        var interstitialShowing = RxRef.a(false);
        var stateListener = new SmaatoBannerStateListener();
        var bannerListener = new SmaatoBannerAdListener();
        // The console's ads share these listeners; the waterfall's ads have their own.
        if (ObroVia.adNetworkLogging.value) {
          setupDebugListeners(stateListener, bannerListener);
          setupDebugListeners(interstitialListener);
        }
          
        // Commands are registered inside onShow, so they are added each time the console opens;
        // each banner type gets its own captured future that its Create command overwrites.
        DConsole.instance.onShow += dc => {
          var smaato = dc.registrarFor(NETWORK.ToString());
          // banner
          foreach (var type in bannerTypes) {
            var banner = Future<SmaatoBanner>.unfulfilled;
            var hasBanner = new HasObjFn<SmaatoBanner>(() => banner.value);
            smaato.register(
              $"Create banner {type}",
              () => banner = SmaatoBanner.a(config.smaato, type, stateListener, bannerListener)
            );
            smaato.register($"Show banner {type}", hasBanner, b => b.setVisibility(true));
            smaato.register($"Hide banner {type}", hasBanner, b => b.setVisibility(false));
            // One autoReload command per value in DConsole.bools.
            foreach (var b in DConsole.bools)
              smaato.register($"banner {type} autoReload = {b}", hasBanner, a => a.setAutoReloadEnabled(b));
          }

          // interstitial
          var interstitial =
            registerDConsole(
              smaato, "interstitial", () => SmaatoInterstitial.a(config.smaato, interstitialListener)
            );
          // False until an interstitial has been created and its Java side reports ready.
          smaato.register("Has interstitial?",
            () => interstitial.value.value.exists(i => i.isInterstitialReady));
        };
        return createData(new FactoryData(config.smaato, interstitialShowing));
      },
      new Factory<FactoryData>.CreateBannerFns(
        (data, type) => {
          var cfg = data.cfg;
          // A reload frequency of zero turns auto-reload off: with 0, show calls
          // setAutoReloadFrequency(0) and then setAutoReloadEnabled(false).
          var autoReload = cfg.bannerReloadFrequency != 0;
          var hasBanner = false;
          // isShowing gates the handlers below: while the banner is visible, events it fires do
          // not change hasBanner or push availability.
          var isShowing = false;
          var onAvailabilityChange = new Subject<CacheResult>();

          // Listeners of this banner alone, so no other banner's events reach its handlers.
          var stateListener = new SmaatoBannerStateListener();
          var adListener = new SmaatoBannerAdListener();
          if (ObroVia.adNetworkLogging.value) setupDebugListeners(stateListener, adListener);
          var bannerF = SmaatoBanner.a(cfg, type, stateListener, adListener);
          // Outside of showing, ready marks the banner available and load failure or no fill marks
          // it unavailable, each pushed through onAvailabilityChange.
          adListener.bannerReady += () => {
            if (!isShowing) {
              onAvailabilityChange.push(CacheResult.Available);
              hasBanner = true;
            }
          };
          adListener.bannerLoadFailed += _ => {
            if (!isShowing) {
              onAvailabilityChange.push(CacheResult.ErrorLoading);
              hasBanner = false;
            }
          };
          adListener.bannerNoFill += () => {
            if (!isShowing) {
              onAvailabilityChange.push(CacheResult.ErrorNoFill);
              hasBanner = false;
            }
          };
          // Opening the landing page drops availability even while showing, so the banner counts
          // as available again only after a later bannerReady.
          stateListener.willOpenLandingPage += () => hasBanner = false;

          // Load waits on the banner future, so a call made before the UI thread has built the
          // banner runs once it exists.
          return bannerFns(NETWORK,
            () => bannerF.onComplete(b => b.load()),
            () => hasBanner,
            () => {
              // Iterating the future's value acts only once the banner exists; before that, show
              // does nothing.
              foreach (var banner in bannerF.value) {
                isShowing = true;
                // Showing consumes availability; it returns only through a bannerReady that
                // arrives after the banner is hidden.
                hasBanner = false;
                banner.setVisibility(true);
                // Auto-reload settings go through runOnUI, while setVisibility is called directly.
                AndroidActivity.runOnUI(() => {
                  banner.setAutoReloadFrequency((int) cfg.bannerReloadFrequency);
                  banner.setAutoReloadEnabled(autoReload);
                });
              }
            },
            () => {
              foreach (var banner in bannerF.value) {
                isShowing = false;
                banner.setVisibility(false);
                // Disabling auto-reload while hidden pairs with enabling it in show.
                AndroidActivity.runOnUI(() => banner.setAutoReloadEnabled(false));
              }
            },
            onAvailabilityChange
          );
        }
      ),
      data => {
        var listener = new SmaatoInterstitialAdListener();
        if (ObroVia.adNetworkLogging.value) setupDebugListeners(listener);
        // Tracked no matter whether logging is enabled.
        listener.willShow += () => data.interstitialShowing.value = true;
        listener.willClose += () => data.interstitialShowing.value = false;
        var interstitial = SmaatoInterstitial.a(data.cfg, listener);
        var cacheResult = new Subject<CacheResult>();
        // Availability comes only from this interstitial's own listener events.
        listener.readyToShow += () => cacheResult.push(CacheResult.Available);
        listener.failedToLoadAd += () => cacheResult.push(CacheResult.ErrorLoading);
        return interstitialFns(NETWORK,
          () => interstitial.onComplete(i => i.load()),
          () => interstitial.onComplete(i => i.show()),
          cacheResult,
          () => interstitial.value.exists(i => i.isInterstitialReady)
        );
      },
      null, null
    );

    /// <summary>
    /// Adds logging handlers with +=, so they run next to any availability handlers rather than
    /// replacing them.
    /// </summary>
    static void setupDebugListeners(SmaatoBannerStateListener stateListener, SmaatoBannerAdListener bannerListener) {
      bannerListener.bannerReady += logger0(NETWORK, "bannerReady");
      bannerListener.bannerLoadFailed += loggerAct<string>(NETWORK, "bannerLoadFailed");
      bannerListener.bannerNoFill += logger0(NETWORK, "bannerNoFill");
      stateListener.willOpenLandingPage += logger0(NETWORK, "willOpenLandingPage");
      stateListener.willCloseLandingPage += logger0(NETWORK, "willCloseLandingPage");
    }

    static void setupDebugListeners(SmaatoInterstitialAdListener interstitialListener) {
      interstitialListener.failedToLoadAd += logger0(NETWORK, "interstitial failedToLoadAd");
      interstitialListener.readyToShow += logger0(NETWORK, "interstitial readyToShow");
      interstitialListener.willOpenLandingPage += logger0(NETWORK, "interstitial willOpenLandingPage");
      interstitialListener.willClose += logger0(NETWORK, "interstitial willClose");
      interstitialListener.willShow += logger0(NETWORK, "interstitial willShow");
    }
  }

  public class SmaatoAdSettings : Binding {
    public SmaatoAdSettings(AndroidJavaObject java) : base(java) {}

    public void setPublisherId(long id) => java.Call("setPublisherId", id);

    /// <summary>
    /// The Java method is called setAdspaceId, spelled differently from this C# method.
    /// </summary>
    public void setAdSpaceId(long id) => java.Call("setAdspaceId", id);
  }

  public class SmaatoUserSettings : Binding {
    public SmaatoUserSettings(AndroidJavaObject java) : base(java) {}

    public void setCOPPA(bool enableCOPPA) => java.Call("setCOPPA", enableCOPPA);

    public void setSearchQuery(string searchQuery) => java.Call("setSearchQuery", searchQuery);

    public void setKeywordList(string keywordList) => java.Call("setKeywordList", keywordList);
  }

  /// <summary>
  /// Base for Java-backed Smaato ads; the constructor writes publisher, ad space, COPPA and
  /// optional targeting into the Java ad's settings before any load.
  /// </summary>
  public abstract class SmaatoAd : com.beltelor.LORVARELLib.Android.Bindings.Binding {
    protected SmaatoAd(
      AndroidJavaObject java,
      long publisherId, long adSpaceId, bool enableCOPPA,
      Option<string> bannerSearchQuery,
      Option<string> bannerKeywordList
    ) : base(java) {
      var adSettings = getAdSettings();
      adSettings.setPublisherId(publisherId);
      adSettings.setAdSpaceId(adSpaceId);

      var userSettings = getUserSettings();
      userSettings.setCOPPA(enableCOPPA);
      // Each Option runs its setter only when it holds a value.
      foreach (var q in bannerSearchQuery) userSettings.setSearchQuery(q);
      foreach (var keywords in bannerKeywordList) userSettings.setKeywordList(keywords);
    }

    /// <summary>
    /// Each call wraps a fresh Java reference; the constructor fetches each settings object once.
    /// </summary>
    SmaatoAdSettings getAdSettings() => new SmaatoAdSettings(java.Call<AndroidJavaObject>("getAdSettings"));
    SmaatoUserSettings getUserSettings() => new SmaatoUserSettings(java.Call<AndroidJavaObject>("getUserSettings"));

    /// <summary>
    /// Both calls are posted to the UI thread; load calls asyncLoadNewBanner for every ad type
    /// built on this class.
    /// </summary>
    public void show() => AndroidActivity.runOnUI(() => java.Call("show"));
    public void load() => AndroidActivity.runOnUI(() => java.Call("asyncLoadNewBanner"));
  }
}
