/*
 * Wires the SuperAwesome ad network into AdNetworkProvider as an Android-only factory built from
 * three callbacks: setup, banner and interstitial. Setup reads the SuperAwesome config and the
 * global test-mode flag, adds debug-console entries for building and driving a banner by hand, and
 * wraps both values in FactoryData. The banner and interstitial callbacks get that FactoryData and
 * build SDK objects from it. Their results go through the AdNetworkProviderHelpers bannerFns and
 * interstitialFns builders.
 */
using System;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  class SuperAwesomeAdNet : SuperAwesomeHelpers {
    public const AdNetwork NETWORK = AdNetwork.SuperAwesome;

    public static readonly AdNetworkProvider.IFactory factory =
      new AdNetworkProvider.Factory<FactoryData>(
        AdNetwork.SuperAwesome,
        new[] { RuntimePlatform.Android },
        initData => {
          var cfg = initData.cfg.superAwesome;
          var testMode = ObroVia.adNetworkTestMode.value;

          // The handler runs each time onShow fires, so the option locals below start again at
          // these defaults on every showing. The console entries keep them alive through their
          // closures.
          DConsole.instance.onShow += dc => {
            var reg = dc.registrarFor(AdNetwork.SuperAwesome.ToString());
            reg.register("SDK version", () => SuperAwesome.SuperAwesome.instance.getSdkVersion());

            var position = SuperAwesome.SABannerPosition.TOP;
            var size = BannerSize.LEADER_320_50;
            var bannerColor = BannerColor.TRANSPARENT;
            var parentalGateEnabled = false;
            // Until a "banner create" entry runs, bannerOpt is empty, so hasAdAvailable yields
            // none and play and close do nothing.
            var bannerOpt = F.none<SuperAwesome.SABannerAd>();

            foreach (var p in new[] { SuperAwesome.SABannerPosition.TOP, SuperAwesome.SABannerPosition.BOTTOM })
              reg.register($"position={p}", () => position = p);

            foreach (var s in new[] {
              BannerSize.LEADER_320_50,
              BannerSize.LEADER_300_50,
              BannerSize.MPU_300_250,
              BannerSize.LEADER_728_90
            })
              reg.register($"size={s}", () => size = s);

            foreach (var c in new[] { BannerColor.GRAY, BannerColor.TRANSPARENT })
              reg.register($"color={c}", () => bannerColor = c);

            foreach (var b in DConsole.bools)
              reg.register($"parentalGate={b}", () => parentalGateEnabled = b);

            // A create entry reads position, size, colour and parental gate when it is clicked,
            // not when it is registered. The new banner replaces whatever bannerOpt held.
            foreach (var banner in cfg.banners) 
              reg.register(
                $"banner create id = {banner._1}", 
                () => bannerOpt = 
                  SuperAwesomeHelpers.createBanner(
                    AdNetwork.SuperAwesome, banner._1, position, size, bannerColor, parentalGateEnabled, testMode
                  ).some()
              );
            reg.register(
              "banner hasAdAvailable", () => 
              bannerOpt.map(b => b.hasAdAvailable())
            );
            reg.register("banner play", () => {
              foreach (var b in bannerOpt)
                b.play();
            });
            reg.register("banner close", () => {
              foreach (var b in bannerOpt)
                b.close();
            });
          };
          
          return AdNetworkProviderHelpers.createData(new FactoryData(cfg, testMode));
        },
        (FactoryData data, BannerCfg.Type type) => {
          // One SABanner is made per configured tuple. The first item is the ad id and the second
          // goes to the constructor unchanged. Here the parental gate comes from config, not from
          // the console toggle.
          var banners = data.cfg.banners.map(t => new SABanner(t._1, type, t._2, data.cfg.isParentalGateEnabled, data.testModeEnabled));
          // The aggregator lets the list of banners be driven as one banner through load,
          // availability, play, close and loadResult.
          var banner = new SABannerAggregator(banners);
          return AdNetworkProviderHelpers.bannerFns(
            AdNetwork.SuperAwesome, 
            banner.load, banner.hasAdAvailable, () => banner.play(), banner.close, banner.loadResult
          );
        },
        data => {
          var interstitial = new SAInterstitial(data.cfg.interstitialId, data.cfg.isParentalGateEnabled, data.testModeEnabled);

          var onAvailabilityChange = new Subject<AdNetworkProviderHelpers.CacheResult>();

          // Only AdLoaded and AdFailedToLoad are forwarded, as Ad and Fail. Any other SDK event
          // leaves availability unchanged.
          interstitial.events.subscribe(evt => {
            switch (evt) {
              case SuperAwesome.SAEvent.AdLoaded:
                onAvailabilityChange.push(AdNetworkProviderHelpers.CacheResult.Ad);
                break;
              case SuperAwesome.SAEvent.AdFailedToLoad:
                onAvailabilityChange.push(AdNetworkProviderHelpers.CacheResult.Fail);
                break;
            }
          });

          return AdNetworkProviderHelpers.interstitialFns(
            NETWORK, interstitial.load, interstitial.play, onAvailabilityChange, 
            interstitial.hasAvailable
          );
        }, null, null
      );

    /// <summary>
    /// Carries config and test mode from setup to the ad callbacks. SuperAwesomeVideoAdNet reuses
    /// this struct.
    /// </summary>
    internal struct FactoryData {
      public readonly SuperAwesomeCfg cfg;
      public readonly bool testModeEnabled;

      public FactoryData(SuperAwesomeCfg cfg, bool testModeEnabled) {
        this.cfg = cfg;
        this.testModeEnabled = testModeEnabled;
      }
    }
  }
}
