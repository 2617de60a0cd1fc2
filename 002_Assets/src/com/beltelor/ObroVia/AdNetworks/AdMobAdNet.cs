/*
 * Connects AdMob to the ad network provider system on Android. A static constructor builds a
 * factory from three lambdas: an init step that reads config and registers debug console actions,
 * a banner builder called once per banner type, and an interstitial builder. Handlers for SDK load
 * callbacks switch to the main thread through ASync.OnMainThread before they change any state or
 * push to a subject. Static helpers turn a banner type into a size and a position, build ad
 * requests with an optional child-directed tag, and attach logging handlers. The console actions
 * keep their own closure state, apart from the production banner and interstitial.
 */
using System;
using System.Collections.Immutable;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.LORVARELLib;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using GoogleMobileAds.Api;
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;

namespace com.beltelor.ObroVia.AdNetworks {
  [PublicAPI]
  class AdMobAdNet : AdNetworkProviderHelpers {
    /// <summary>
    /// Built once in the static constructor; the platform list passed to it contains only Android.
    /// </summary>
    public static readonly AdNetworkProvider.IFactory factory;

    private struct FactoryData {
      public readonly AdmobCfg cfg;
      public FactoryData(AdmobCfg cfg) { this.cfg = cfg; }
    }

#pragma warning disable 414, 169
    private const AdNetwork NETWORK = AdNetwork.AdMob;
#pragma warning restore 414, 169

    /// <summary>
    /// Returns a handler that ignores sender and args and logs only the prefix under AdMob. It is
    /// used for SDK events whose message is not logged.
    /// </summary>
    private static System.EventHandler<System.EventArgs> logAdMob(string prefix) {
      return ((sender, args) => log0(NETWORK, prefix));
    }

    static AdMobAdNet() {
      // The constructor arguments are, in order: the network, the supported platforms, an init
      // function that turns config into FactoryData, a banner builder per banner type, and an
      // interstitial builder.
      factory = new AdNetworkProvider.Factory<FactoryData>(
        AdNetwork.AdMob,
        new[] { RuntimePlatform.Android },
        initData => {
          // The nested admob section. The console handlers capture it, and it is also wrapped in
          // FactoryData for the two builders.
          var cfg =  initData.cfg.admob;
          // The handler runs whenever onShow fires. Each run creates fresh local state (size,
          // position, banner, interstitial) and registers the actions again under AdMob's
          // registrar.
          DConsole.instance.onShow += dc => {
            DConsoleRegistrar registrar = dc.registrarFor(AdNetwork.AdMob.ToString());
            registrar.register("Show config", () => cfg);

            // Banner settings used only by the console, starting as Banner at Top. "Create Banner"
            // reads them when it runs, so a change affects only banners created after it.
            var bannerSize = AdSize.Banner;
            foreach (var t in new[] {
              F.t("banner", AdSize.Banner),
              F.t("iab banner", AdSize.IABBanner),
              F.t("leaderboard", AdSize.Leaderboard),
              F.t("medium rectangle", AdSize.MediumRectangle),
              F.t("smart banner", AdSize.SmartBanner)
            }) registrar.register($"banner size={t._1}", () => { bannerSize = t._2; });

            var bannerPosition = AdPosition.Top;
            registrar.register("Banner position?", () => bannerPosition);
            foreach (var p in EnumUtils.GetValues<AdPosition>())
              registrar.register($"banner position={p}", () => bannerPosition = p);

            // None leaves requests without a child-directed tag. Some(true) or Some(false) sets
            // the tag explicitly.
            var directedForChildren = F.none<bool>();
            registrar.register("For children?", () => directedForChildren);
            registrar.register("Clear for children", () => directedForChildren = directedForChildren.none);
            foreach (var b in DConsole.bools)
              registrar.register($"For children={b}", () => directedForChildren = b.some());
          
            Option<BannerView> banner = F.none<BannerView>();
            // bannerHF reads the current banner option each time an action runs, so the actions
            // below always act on whatever "Create Banner" stored last.
            var bannerHF = new HasObjFn<BannerView>(() => banner);
            // Console banners always get logging handlers, whatever adNetworkLogging says.
            registrar.register("Create Banner", () => banner = new BannerView(cfg.bannerId, bannerSize, bannerPosition).tap(registerBannerLogging).some());
            registrar.register("Load Banner", bannerHF, b => b.LoadAd(createRequest(directedForChildren, "banner").Build()));
            registrar.register("Show Banner", bannerHF, b => b.Show());
            registrar.register("Hide Banner", bannerHF, b => b.Hide());
            registrar.register("Destroy Banner", bannerHF, b => {
              b.Destroy();
              // Resetting to none means later actions see no banner until "Create Banner" runs
              // again.
              banner = banner.none;
            });
            
            Option<InterstitialAd> interstitial = F.none<InterstitialAd>();
            var interstitialHF = new HasObjFn<InterstitialAd>(() => interstitial);
            registrar.register("Create Interstitial", () => interstitial = new InterstitialAd(cfg.interstitialId).tap(registerInterstitialLogging).some());
            registrar.register("Load Interstitial", interstitialHF, i => i.LoadAd(createRequest(directedForChildren, "interstitial").Build()));
            registrar.register("Has Interstitial?", interstitialHF, i => i.IsLoaded());
            registrar.register("Show Interstitial", interstitialHF, i => i.Show());
            registrar.register("Destroy Interstitial", interstitialHF, i => {
              i.Destroy();
              interstitial = interstitial.none;
            });
          };
          return createData(new FactoryData(cfg));
        },

        (data, type) => {

          // Tracks the last load outcome: set by a successful load, cleared by a failed one, and
          // read by check. Hiding the banner does not reset it.
          var loaded = false;
          // Emits OK or NOT_LOADED for each load outcome and is handed to bannerFns as
          // cacheResult.
          var onAvailabilityChange = new Subject<CacheResult>();
          var bannerSize = getBannerSize(type);
          var bannerPosition = getBannerPosition(type);
          // One BannerView per builder call. It is hidden right away so nothing appears until show
          // is called.
          var bannerView = new BannerView(data.cfg.bannerId, bannerSize, bannerPosition);
          // The callback only posts work to the main thread, so loaded and the subject are changed
          // there.
          bannerView.OnAdLoaded += (sender, args) => ASync.OnMainThread(() => {
            loaded = true;
            onAvailabilityChange.push(CacheResult.OK);
          });
          bannerView.OnAdFailedToLoad += (sender, args) => ASync.OnMainThread(() => {
            loaded = false;
            onAvailabilityChange.push(CacheResult.NOT_LOADED);
          });
          if (ObroVia.adNetworkLogging.value) registerBannerLogging(bannerView);
          bannerView.Hide();
          return bannerFns(
            NETWORK,
            cacheResult: onAvailabilityChange,
            cache: () => {
              // Uses cfg.childDirected from config, not the console's child-directed setting.
              bannerView.LoadAd(createRequest(
                data.cfg.childDirected, "banner"
              ).Build());
            },
            check: () => loaded,
            show: () => bannerView.Show(),
            hide: () => bannerView.Hide()
          );
        },
        data => {
          // A single subject shared by every load this provider starts. Each load pushes either
          // GotAd or the general failure.
          var cacheResult = new Subject<IAdStatus<ShowInterstitialFn>>();
          // The loader passed to the waterfall creates a new InterstitialAd on every call and
          // starts loading it.
          return new InterstitialFns(AdWaterfallInit.a<ShowInterstitialFn>(AdNetwork.AdMob, () => {
            var newAd = new InterstitialAd(data.cfg.interstitialId);
            // GotAd captures this instance's Show, so showing the result shows the very ad that
            // loaded.
            newAd.OnAdLoaded += (sender, args) => ASync.OnMainThread(() => cacheResult.push(AdStatus<ShowInterstitialFn>.GotAd.a(newAd.Show)));
            newAd.OnAdFailedToLoad += (sender, args) => ASync.OnMainThread(() => cacheResult.push(AdStatus<ShowInterstitialFn>.Failure.generalInstance));
            if (ObroVia.adNetworkLogging.value) registerInterstitialLogging(newAd);
            newAd.LoadAd(createRequest(
              data.cfg.childDirected, "interstitial"
            ).Build());
          }, cacheResult));
        }
        );
    }

    /// <summary>
    /// Logs every banner event. Only the load failure includes the SDK's message.
    /// </summary>
    static void registerBannerLogging(BannerView bannerView) {
      bannerView.OnAdFailedToLoad += (sender, args) => log(NETWORK, "BannerView.OnAdFailedToLoad", args.Message);
      bannerView.OnAdClosed += logAdMob("BannerView.OnAdClosed");
      bannerView.OnAdLeavingApplication += logAdMob("BannerView.OnAdLeavingApplication");
      bannerView.OnAdLoaded += logAdMob("BannerView.OnAdLoaded");
      bannerView.OnAdOpening += logAdMob("BannerView.OnAdOpening");
    }

    static void registerInterstitialLogging(InterstitialAd interstitialAd) {
      interstitialAd.OnAdFailedToLoad += (sender, args) => log(NETWORK, "InterstitialAd.OnAdFailedToLoad", args.Message);
      interstitialAd.OnAdClosed += logAdMob("InterstitialAd.OnAdClosed");
      interstitialAd.OnAdLeavingApplication += logAdMob("InterstitialAd.OnAdLeavingApplication");
      interstitialAd.OnAdLoaded += logAdMob("InterstitialAd.OnAdLoaded");
      interstitialAd.OnAdOpening += logAdMob("InterstitialAd.OnAdOpening");
    }

    /// <summary>
    /// With an empty option the child-directed tag is left unset. With Some(b) the request is
    /// tagged with b, and the choice is logged when debug logging is on. Two fixed test device ids
    /// are added to every request.
    /// </summary>
    static AdRequest.Builder createRequest(Option<bool> childDirectedOpt, string type) {
      var builder = new AdRequest.Builder();
      foreach (var childDirected in childDirectedOpt) {
        if (Log.isDebug)
          Log.rdebug($"AdMob {type} TagForChildDirectedTreatment: " + childDirected);
        builder.TagForChildDirectedTreatment(childDirected);
      }
      builder.AddTestDevice("83D6DC62E9E4D8931730DCBB824894F9");
      builder.AddTestDevice("1052F3CFB32E5B7575AA04B1425B6D56");
      return builder;
    }

    /// <summary>
    /// Top gives Leaderboard on tablets and Banner otherwise, so Top on a tablet gives Leaderboard.
    /// Bottom gives SmartBanner. Any other type throws IllegalStateException.
    /// </summary>
    static AdSize getBannerSize(BannerCfg.Type type) {
      if (type == BannerCfg.Type.Top) return isTablet ? AdSize.Leaderboard : AdSize.Banner;
      if (type == BannerCfg.Type.Bottom) return AdSize.SmartBanner;
      throw new IllegalStateException("Unknown banner type: " + type);
    }

    /// <summary>
    /// Follows the same cases as getBannerSize so size and position match for a given type, and
    /// throws the same exception for other types.
    /// </summary>
    static AdPosition getBannerPosition(BannerCfg.Type type) {
      if (type == BannerCfg.Type.Top) return AdPosition.Top;
      if (type == BannerCfg.Type.Bottom) return AdPosition.Bottom;
      throw new IllegalStateException("Unknown banner type: " + type);
    }
  }
}
