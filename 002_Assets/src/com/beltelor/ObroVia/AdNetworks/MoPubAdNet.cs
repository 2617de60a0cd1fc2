/*
 * Registers MoPub as an ad network provider for Android only, built from an init step, a banner
 * step, an interstitial step and two null MREC slots. Init can attach logging handlers to
 * MoPubManager's static events, adds debug console actions, and wraps the MoPub config as the data
 * the later steps receive. The banner and interstitial steps each pick a phone or tablet ad unit
 * id and load MoPub's plugins for it. They then turn MoPubManager's loaded and failed events into
 * a CacheResult stream, which is handed over with the create, show and hide actions.
 */
using System;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  class MoPubAdNet : AdNetworkProviderHelpers {
    public const AdNetwork NETWORK = AdNetwork.MoPub;
    
    public static readonly AdNetworkProvider.Factory<MoPubCfg> factory =
      new AdNetworkProvider.Factory<MoPubCfg>(
        AdNetwork.MoPub, new[] { RuntimePlatform.Android },
        initData => {
          var cfg = initData.cfg;
          // The flag is read once, at init, so turning logging on or off later neither adds nor
          // removes these handlers.
          if (ObroVia.adNetworkLogging.value) {
            MoPubManager.onAdClickedEvent += logger<string>(NETWORK, nameof(MoPubManager.onAdClickedEvent));
            MoPubManager.onAdCollapsedEvent += logger<string>(NETWORK, nameof(MoPubManager.onAdCollapsedEvent));
            MoPubManager.onAdExpandedEvent += logger<string>(NETWORK, nameof(MoPubManager.onAdExpandedEvent));
            MoPubManager.onAdFailedEvent += logger<string>(NETWORK, nameof(MoPubManager.onAdFailedEvent));
            // onAdLoadedEvent carries a float rather than a string, so its logger is built with
            // float as the type argument.
            MoPubManager.onAdLoadedEvent += logger<float>(NETWORK, nameof(MoPubManager.onAdLoadedEvent));
            MoPubManager.onInterstitialClickedEvent += logger<string>(NETWORK, nameof(MoPubManager.onInterstitialClickedEvent));
            MoPubManager.onInterstitialDismissedEvent += logger<string>(NETWORK, nameof(MoPubManager.onInterstitialDismissedEvent));
            MoPubManager.onInterstitialFailedEvent += logger<string>(NETWORK, nameof(MoPubManager.onInterstitialFailedEvent));
            MoPubManager.onInterstitialLoadedEvent += logger<string>(NETWORK, nameof(MoPubManager.onInterstitialLoadedEvent));
            MoPubManager.onInterstitialShownEvent += logger<string>(NETWORK, nameof(MoPubManager.onInterstitialShownEvent));
            MoPubManager.onRewardedVideoLoadedEvent += logger<string>(NETWORK, nameof(MoPubManager.onRewardedVideoLoadedEvent));
            MoPubManager.onRewardedVideoFailedEvent += logger<string>(NETWORK, nameof(MoPubManager.onRewardedVideoFailedEvent));
            MoPubManager.onRewardedVideoExpiredEvent += logger<string>(NETWORK, nameof(MoPubManager.onRewardedVideoExpiredEvent));
            MoPubManager.onRewardedVideoFailedToPlayEvent += logger<string>(NETWORK, nameof(MoPubManager.onRewardedVideoFailedToPlayEvent));
            MoPubManager.onRewardedVideoReceivedRewardEvent += logger<MoPubManager.RewardedVideoData>(NETWORK, nameof(MoPubManager.onRewardedVideoReceivedRewardEvent));
          }
          var data = cfg.moPub;
          // The handler runs each time the console is shown, so ad unit ids are re-read from the
          // config and isTablet on every opening.
          DConsole.instance.onShow += dc => {
            var reg = dc.registrarFor(NETWORK.ToString());
            var bannerAdId = bannerAdUnitId(data);
            // There is one 'Create banner' entry per value in bannerTypes, and all of them use the
            // same phone-or-tablet banner id.
            foreach (var type in bannerTypes)
              reg.register("Create banner " + type, () => createBanner(type, bannerAdId));
            // Adds one entry per value in DConsole.bools, each calling MoPub.showBanner with that
            // flag.
            foreach (var b in DConsole.bools)
              reg.register($"showBanner({b})", () => MoPub.showBanner(bannerAdId, b));

            var interstitialId = interstitialAdUnitId(data);
            reg.register("Request interstitial", () => MoPub.requestInterstitialAd(interstitialId));
            reg.register("Show interstitial", () => MoPub.showInterstitialAd(interstitialId));
          };
          // The value wrapped here becomes the data argument of the banner and interstitial steps
          // below.
          return createData(data);
        },
        (data, type) => {
          var bannerId = bannerAdUnitId(data);
          MoPub.loadBannerPluginsForAdUnits(new[] { bannerId });
          var cacheResult = new Subject<CacheResult>();
          // These handlers go on MoPubManager's static events and filter by no ad unit id. Every
          // banner load or failure reported there is pushed to this subject, including banners
          // created from the debug console.
          MoPubManager.onAdLoadedEvent += _ => cacheResult.push(CacheResult.Loaded);
          MoPubManager.onAdFailedEvent += _ => cacheResult.push(CacheResult.Failed);
          return bannerFnsWithoutCheck(
            NETWORK,
            () => {
              // Right after creation, a hide is queued on the Android UI thread. The banner stays
              // hidden until the show action calls showBanner with true.
              createBanner(type, bannerId);
              AndroidActivity.runOnUI(() => MoPub.showBanner(bannerId, false));
            },
            () => MoPub.showBanner(bannerId, true),
            () => MoPub.showBanner(bannerId, false),
            cacheResult
          );
        },
        data => {
          var adUnitId = interstitialAdUnitId(data);
          MoPub.loadInterstitialPluginsForAdUnits(new[] { adUnitId });
          var cacheResult = new Subject<CacheResult>();
          // As with the banner step, the handlers sit on static MoPubManager events, so any
          // interstitial load or failure reaches this subject.
          MoPubManager.onInterstitialLoadedEvent += _ => cacheResult.push(CacheResult.Loaded);
          MoPubManager.onInterstitialFailedEvent += _ => cacheResult.push(CacheResult.Failed);
          return interstitialFns(NETWORK, 
            () => {
              // Checking the debug flag first skips building the interpolated string when debug
              // logging is off.
              if (Log.isDebug)
                Log.rdebug($"Requesting mopub interstitial: tablet={isTablet}");
              MoPub.requestInterstitialAd(adUnitId);
            },
            () => MoPub.showInterstitialAd(adUnitId),
            cacheResult
          );
        },
        null, null // MREC is not supported ATM
      );

    static void createBanner(BannerCfg.Type type, string bannerId) {
      var mopubType = convert(type);
      if (Log.isDebug) Log.rdebug($"Creating mopub banner [type:{mopubType}, tablet:{isTablet}]");
      MoPub.createBanner(bannerId, mopubType);
    }

    /// <summary>
    /// Only Top and Bottom are mapped; any other type throws ArgumentException. F.throws is typed
    /// as MoPubAdPosition so it can stand in the return position.
    /// </summary>
    static MoPubAdPosition convert(BannerCfg.Type type) {
      switch (type) {
        case BannerCfg.Type.Top:
          return MoPubAdPosition.TopCenter;
        case BannerCfg.Type.Bottom:
          return MoPubAdPosition.BottomCenter;
        default:
          return F.throws<MoPubAdPosition>(
            new ArgumentException($"Unknown banner type: {type}")
          );
      }
    }

    /// <summary>
    /// isTablet chooses the id: on a tablet tabletInterstitialAdId is used, otherwise
    /// interstitialAdId.
    /// </summary>
    static string interstitialAdUnitId(MoPubCfg data) =>
      isTablet ? data.tabletInterstitialAdId : data.interstitialAdId;

    /// <summary>
    /// Same choice for banners: tabletBannerAdId on a tablet, bannerAdId otherwise.
    /// </summary>
    static string bannerAdUnitId(MoPubCfg data) =>
      isTablet ? data.tabletBannerAdId : data.bannerAdId;
  }
}
