/*
 * Registers the Inneractive ad network with the ad provider, for Android only. The initializer
 * starts the SDK through the bridge and creates one banner and one interstitial listener for the
 * waterfall, plus a separate pair for the debug console. It packs each pair with the config into
 * FactoryData. The later banner and interstitial functions take the waterfall data, create the SDK
 * ads and turn the listeners' load and failure events into cache results. When ad network logging
 * is on, the listeners' events are also logged.
 */
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Android.Ads;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Unit = com.beltelor.LORVARELLib.Functional.Unit;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// Registers the Inneractive network with the ad provider: builds the SDK listeners of the
  /// waterfall's banner and interstitial once at init; the console's ads get their own.
  /// </summary>
  class InneractiveAdNet : AdNetworkProviderHelpers {
    public const AdNetwork NETWORK = AdNetwork.Inneractive;

    /// <summary>
    /// Attaches log handlers to the five events that both listener kinds share. Each message is the
    /// prefix plus the event's name, such as "banner onLoaded". The onFailure handler also receives
    /// the error code.
    /// </summary>
    static void setupBaseDebugListeners(string prefix, InneractiveBaseAdListener listener) {
      listener.onLoaded += logger0(NETWORK, $"{prefix} {nameof(listener.onLoaded)}");
      listener.onClick += logger0(NETWORK, $"{prefix} {nameof(listener.onClick)}");
      listener.onAdWillOpenExternalApp += logger0(NETWORK, $"{prefix} {nameof(listener.onAdWillOpenExternalApp)}");
      listener.onInternalBrowserDismissed += logger0(NETWORK, $"{prefix} {nameof(listener.onInternalBrowserDismissed)}");
      listener.onFailure += loggerAct<InneractiveBridge.ErrorCode>(NETWORK, $"{prefix} {nameof(listener.onFailure)}");
    }

    /// <summary>
    /// Adds the banner-only events on top of the shared ones, all with the "banner" prefix.
    /// </summary>
    static void setupDebugListeners(InneractiveBannerAdListener listener) {
      setupBaseDebugListeners("banner", listener);
      listener.onCollapsed += logger0(NETWORK, $"banner {nameof(listener.onCollapsed)}");
      listener.onExpanded += logger0(NETWORK, $"banner {nameof(listener.onExpanded)}");
      listener.onResized += logger0(NETWORK, $"banner {nameof(listener.onResized)}");
    }

    /// <summary>
    /// Adds the interstitial-only events on top of the shared ones, all with the "interstitial"
    /// prefix.
    /// </summary>
    static void setupDebugListeners(InneractiveInterstitialAdListener listener) {
      setupBaseDebugListeners("interstitial", listener);
      listener.onShow += logger0(NETWORK, $"interstitial {nameof(listener.onShow)}");
      listener.onDismiss += logger0(NETWORK, $"interstitial {nameof(listener.onDismiss)}");
      listener.onVideoCompleted += logger0(NETWORK, $"interstitial {nameof(listener.onVideoCompleted)}");
    }

    /// <summary>
    /// A zip code is never sent. The bridge maps an absent age to 0 and an absent gender to -1
    /// before the Java call.
    /// </summary>
    static InneractiveBanner createBanner(FactoryData data, bool isTopBanner) =>
      new InneractiveBanner(
        data.cfg.bannerAppId,
        isTopBanner,
        data.bannerListener,
        data.cfg.bannerRefreshInterval,
        data.cfg.age,
        data.cfg.gender,
        Option<string>.None,
        data.cfg.keywords
      );

    /// <summary>
    /// Orientation comes from LORVARELSettings.portrait, not from the Inneractive config. The skip
    /// mode reaches Java as its int value, for example MinTime as 1.
    /// </summary>
    static InneractiveInterstitial createInterstitial(FactoryData data) => new InneractiveInterstitial(
      data.cfg.interstitialAppId, 
      data.cfg.age,
      data.cfg.gender,
      Option<string>.None,
      data.cfg.keywords,
      data.interstitialListener,
      LORVARELSettings.portrait,
      data.cfg.skipMode
    );

    /// <summary>
    /// Carries the listeners and config from the initializer to the banner and interstitial
    /// factories.
    /// </summary>
    struct FactoryData {
      public readonly InneractiveBannerAdListener bannerListener;
      public readonly InneractiveInterstitialAdListener interstitialListener;
      public readonly InneractiveCfg cfg;
      public FactoryData(
        InneractiveBannerAdListener bannerListener, InneractiveInterstitialAdListener interstitialListener, 
        InneractiveCfg cfg
      ) {
        this.bannerListener = bannerListener;
        this.interstitialListener = interstitialListener;
        this.cfg = cfg;
      }
    }

    public static readonly AdNetworkProvider.IFactory factory =
      new AdNetworkProvider.Factory<FactoryData>(
        network: NETWORK,
        supportedPlatforms: new UnityEngine.RuntimePlatform[] {
          UnityEngine.RuntimePlatform.Android
        },
        initializer: initData => {
          var cfg = initData.cfg;
          var inneractiveCfg = cfg.inneractive;

          // setLogLevel is only called here when ad network logging is on, and before init.
          if (ObroVia.adNetworkLogging.value) 
            InneractiveBridge.setLogLevel(com.beltelor.LORVARELLib.Android.AndroidLogLevel.Info);
          // The SDK is initialized before this initializer returns the data that the banner and
          // interstitial functions receive.
          InneractiveBridge.init();

          // inti listeners
          var bannerListener = new InneractiveBannerAdListener();
          var interstitialListener = new InneractiveInterstitialAdListener();
          if (ObroVia.adNetworkLogging.value) {
            setupDebugListeners(bannerListener);
            setupDebugListeners(interstitialListener);
          }

          var factoryData = new FactoryData(bannerListener, interstitialListener, inneractiveCfg);
          // The console's ads have listeners of their own, so their events reach no ad of the
          // waterfall.
          var consoleBannerListener = new InneractiveBannerAdListener();
          var consoleInterstitialListener = new InneractiveInterstitialAdListener();
          if (ObroVia.adNetworkLogging.value) {
            setupDebugListeners(consoleBannerListener);
            setupDebugListeners(consoleInterstitialListener);
          }
          var consoleData = new FactoryData(consoleBannerListener, consoleInterstitialListener, inneractiveCfg);
          // register console
          DConsole.instance.onShow += dc => {
            var registrar = dc.registrarFor(NETWORK.ToString());
            // Adds one entry per Android log level, each setting the SDK's level directly.
            foreach (var level in com.beltelor.LORVARELLib.Android.AndroidLogLevels.levels) {
              registrar.register(
                $"log level={level}",
                () => InneractiveBridge.setLogLevel(level)
              );
            }
            // Adds one entry per boolean value to switch the SDK's video test mode.
            foreach (var b in DConsole.bools) {
              registrar.register(
                $"video test mode={b}",
                () => InneractiveBridge.setVideoTestMode(b)
              );
            }

            // The banner creator below captures this local, so a "top banner" choice must be made
            // before that banner is created.
            bool isTopBanner = false;
            foreach (var b in DConsole.bools) {
              registrar.register($"top banner={b}", () => isTopBanner = b);
            }

            registerBannerDConsole(registrar, "banner", () => createBanner(consoleData, isTopBanner));
            registerInterstitialDConsole(registrar, "interstitial", () => createInterstitial(consoleData));
          };

          // Only the waterfall banner drives this flag. It is true from expand until collapse. The
          // console banner's listener never touches it.
          var disableUiInput = RxRef.a(false);
          bannerListener.onExpanded += () => disableUiInput.value = true;
          bannerListener.onCollapsed += () => disableUiInput.value = false;

          // Nothing here ever changes the game sound flag, which stays false.
          AdNetworkSignals signals = new AdNetworkSignals(
            disableUiInput: disableUiInput,
            disableGameSound: RxRef.a(false)
          );

          return createData(factoryData, signals);
        },
        createBannerFns: (data, type) => {
          // Each call subscribes to the shared banner listener of the data. NO_FILL maps to NoFill
          // and any other code to Fail, so CONNECTION_TIMEOUT gives Fail. Type Top places the
          // banner at the top, and any other type places it at the bottom.
          var cacheResult = new Subject<CacheResult>();
          data.bannerListener.onLoaded += () => cacheResult.push(CacheResult.Success);
          data.bannerListener.onFailure += error =>
            cacheResult.push(error == InneractiveBridge.ErrorCode.NO_FILL ? CacheResult.NoFill : CacheResult.Fail);
          return standardBannerFns(NETWORK, createBanner(data, type == BannerCfg.Type.Top), cacheResult);
        },
        createInterstitialFns: data => {
          var interstitial = createInterstitial(data);
          // The interstitial's Java object is destroyed when the app quits.
          ASync.onAppQuit.subscribe(_ => interstitial.destroy());

          var cacheResult = new Subject<CacheResult>();

          // Every load or failure of this interstitial goes through the data's listener, which no
          // other ad shares.
          data.interstitialListener.onLoaded += () => 
            cacheResult.push(CacheResult.Success);
          data.interstitialListener.onFailure += error => 
            cacheResult.push(error == InneractiveBridge.ErrorCode.NO_FILL ? CacheResult.NoFill : CacheResult.Fail);

          // cache and show only call into Java. Their outcome arrives later through cacheResult,
          // which the listener handlers fill.
          return interstitialFns(
            NETWORK,
            cache: () => interstitial.load(),
            show: () => interstitial.show(),
            cacheResult: cacheResult
          );
        }
      );
  }
}
