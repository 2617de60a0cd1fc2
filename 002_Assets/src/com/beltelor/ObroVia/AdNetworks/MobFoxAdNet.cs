/*
 * Registers MobFox as an ad network provider for Android only, with init, banner and interstitial
 * steps and null MREC slots. Init builds one banner listener and passes it, together with the
 * MobFox config, to the later steps through FactoryData. It also adds debug console actions that
 * build their own banners and interstitials. The banner step attaches CacheResult handlers to that
 * shared listener and toggles visibility. The interstitial step makes a fresh listener and
 * MobFoxInterstitial per call and defers load and show until a one-second delay has passed.
 */
using System;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Ads;
using com.beltelor.LORVARELLib.Android.Bindings.java.lang;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// Adapter for MobFox on Android. Each banner and interstitial has a listener of its own.
  /// </summary>
  public class MobFoxAdNet : AdNetworkProviderHelpers {
    const AdNetwork NETWORK = AdNetwork.MobFox;

    public static readonly AdNetworkProvider.IFactory factory =
      new AdNetworkProvider.Factory<FactoryData>(
        AdNetwork.MobFox, new[] { RuntimePlatform.Android },
        initData => {
          var mobCfg = initData.cfg.mobFox;
          // Every banner built in the banner step reuses this one listener, so each call of that
          // step adds another set of handlers to it.
          var bannerListener = createBannerListener();
          DConsole.instance.onShow += dc => {
            var reg = dc.registrarFor(NETWORK.ToString());
            // A new interstitial and listener are made each time the console is shown, separate
            // from the ones the interstitial step uses.
            var interstitial = new MobFoxInterstitial(mobCfg, createInterstitialListener());
            reg.register("Load interstitial", interstitial.load);
            reg.register("Show interstitial", interstitial.show);

            // The console toggles this ref, and it is read only when 'Create banner' runs, so
            // toggling afterwards does not move an existing banner.
            var isTopBanner = Ref.a(false);
            reg.registerToggle("top banner", isTopBanner);
            // banner starts as none. hasBanner reads the variable at call time, so the show and
            // hide entries see the most recently created banner.
            var banner = F.none<MobFoxBanner>();
            HasObjFn<MobFoxBanner> hasBanner = () => banner;
            reg.register("Create banner", () => banner = new MobFoxBanner(mobCfg, createBannerListener(), isTopBanner.value).some());
            reg.register("Show banner", hasBanner, b => b.setVisibility(true));
            reg.register("Hide banner", hasBanner, b => b.setVisibility(false));
          };
          return createData(new FactoryData(mobCfg, bannerListener));
        },
        (data, type) => {
          var bannerLoaded = new Subject<CacheResult>();
          // The Top type passes true; every other type passes false.
          var banner = new MobFoxBanner(data.mobFoxCfg, data.bannerAdListener, isTopBanner: type == BannerCfg.Type.Top);
          // isShowing is local to this call, while the listener is shared, so it gates only the
          // handlers added in this call.
          var isShowing = false;
          // Events are dropped while the banner is visible, so a refresh while showing does not
          // report a new cache result.
          data.bannerAdListener.loaded += () => {
            if (!isShowing) bannerLoaded.push(CacheResult.Loaded);
          };
          data.bannerAdListener.failed += _ => {
            if (!isShowing) bannerLoaded.push(CacheResult.Failed);
          };
          data.bannerAdListener.noFill += () => {
            if (!isShowing) bannerLoaded.push(CacheResult.NotAvailable);
          };
          return bannerFnsWithoutCheck(
            NETWORK,
            () => { },
            () => {
              banner.setVisibility(true);
              isShowing = true;
            },
            () => {
              banner.setVisibility(false);
              isShowing = false;
            },
            bannerLoaded
          );
        },
        data => {
          var cacheResult = new Subject<CacheResult>();
          var interstitialListener = createInterstitialListener();
          interstitialListener.loaded += () => cacheResult.push(CacheResult.Loaded);
          interstitialListener.failed += _ => cacheResult.push(CacheResult.Failed);
          // MobFoxInterstitial assigns its Java object inside a UI-thread action, so the ad is
          // handed on only after a one-second Future.delay. Each load or show call registers its
          // own onComplete and therefore runs after that delay.
          var interstitial = Future.successful(new MobFoxInterstitial(data.mobFoxCfg, interstitialListener))
            .flatMap(ad => Future.delay(1.second(), F.unit).map(_ => ad));
          return interstitialFns(NETWORK,
            () => interstitial.onComplete(ad => ad.load()), 
            () => interstitial.onComplete(ad => ad.show()),
            cacheResult
          );
        },
        // MobFox does not support mrec ads.
        null, null
      );
    
    /// <summary>
    /// Builds a banner listener, with logging handlers attached when ad network logging is enabled.
    /// </summary>
    static MobFoxBannerAdListener createBannerListener() {
      var bannerListener = new MobFoxBannerAdListener();
      // Handlers are added once, at creation, so the flag's value at this moment decides logging
      // for the listener's whole lifetime.
      if (ObroVia.adNetworkLogging.value) {
        const string prefix = "bannerListener#";
        bannerListener.noFill += logger0(NETWORK, $"{prefix}{nameof(MobFoxBannerAdListener.noFill)}");
        bannerListener.clicked += logger0(NETWORK, $"{prefix}{nameof(MobFoxBannerAdListener.clicked)}");
        bannerListener.closed += logger0(NETWORK, $"{prefix}{nameof(MobFoxBannerAdListener.closed)}");
        bannerListener.loaded += logger0(NETWORK, $"{prefix}{nameof(MobFoxBannerAdListener.loaded)}");
        bannerListener.finished += logger0(NETWORK, $"{prefix}{nameof(MobFoxBannerAdListener.finished)}");
        bannerListener.failed += loggerAct<string>(NETWORK, $"{prefix}{nameof(MobFoxBannerAdListener.failed)}");
      }
      return bannerListener;
    }

    public static MobFoxInterstitialAdListener createInterstitialListener() {
      var listener = new MobFoxInterstitialAdListener();
      // Same pattern as the banner listener; the shown event gets no logging handler.
      if (ObroVia.adNetworkLogging.value) {
        const string prefix = "interstitialListener#";
        listener.loaded += logger0(NETWORK, $"{prefix}{nameof(MobFoxInterstitialAdListener.loaded)}");
        listener.clicked += logger0(NETWORK, $"{prefix}{nameof(MobFoxInterstitialAdListener.clicked)}");
        listener.closed += logger0(NETWORK, $"{prefix}{nameof(MobFoxInterstitialAdListener.closed)}");
        listener.failed += loggerAct<string>(NETWORK, $"{prefix}{nameof(MobFoxInterstitialAdListener.failed)}");
        listener.finished += logger0(NETWORK, $"{prefix}{nameof(MobFoxInterstitialAdListener.finished)}");
      }
      return listener;
    }

    /// <summary>
    /// Data passed from the init step to the banner and interstitial steps: the config and the
    /// waterfall banner's listener.
    /// </summary>
    struct FactoryData {
      public readonly MobFoxCfg mobFoxCfg;
      public readonly MobFoxBannerAdListener bannerAdListener;
      public FactoryData(MobFoxCfg mobFoxCfg, MobFoxBannerAdListener bannerAdListener) {
        this.mobFoxCfg = mobFoxCfg;
        this.bannerAdListener = bannerAdListener;
      }
    }
  }
}
