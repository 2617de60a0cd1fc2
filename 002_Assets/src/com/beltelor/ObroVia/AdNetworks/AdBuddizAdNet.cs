/*
 * Builds the Android-only AdBuddiz factory for the ad network provider. The init callback
 * optionally attaches logging handlers to SDK events, sets the SDK log level and publisher key,
 * and registers debug console actions, then returns empty factory data. The interstitial and
 * rewarded callbacks each turn SDK events into a Subject of cache results. They pass that Subject,
 * with the SDK's fetch, show and readiness calls, to the shared helper that builds the function
 * set.
 */
using System;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  partial class AdBuddizAdNet : AdNetworkProviderHelpers {
    const AdNetwork NETWORK = AdNetwork.AdBuddiz;
    struct FactoryData { }

    public static readonly AdNetworkProvider.IFactory factory =
      new AdNetworkProvider.Factory<FactoryData>(
        NETWORK, new[] { RuntimePlatform.Android }, initData => {
          var cfg = initData.cfg;
          #region Logging
          // The setting is read once at init, so turning it on later attaches no handlers.
          if (ObroVia.adNetworkLogging.value) {
            AdBuddizManager.didCacheAd +=
              () => log0(NETWORK, "didCacheAd");
            AdBuddizManager.didClick +=
              () => log0(NETWORK, "didClick");
            AdBuddizManager.didFailToShowAd +=
              err => log(NETWORK, "didFailToShowAd", err);
            AdBuddizManager.didHideAd +=
              () => log0(NETWORK, "didHideAd");
            AdBuddizManager.didShowAd +=
              () => log0(NETWORK, "didShowAd");

            const string TAG_A = "AdBuddizRewardedVideoManager";
            AdBuddizRewardedVideoManager.didFetch +=
              () => log0(NETWORK, $"{TAG_A}.didFetch");
            AdBuddizRewardedVideoManager.didFail +=
              err => log(NETWORK, $"{TAG_A}.didFail", err);
            AdBuddizRewardedVideoManager.didComplete +=
              () => log0(NETWORK, $"{TAG_A}.didComplete");
            AdBuddizRewardedVideoManager.didNotComplete +=
              () => log0(NETWORK, $"{TAG_A}.didNotComplete");
          }
          #endregion

          // Debug logging follows the app's own debug flag; anything else uses Info.
          AdBuddizBinding.SetLogLevel(
            Log.isDebug
              ? AdBuddizBinding.ABLogLevel.Debug : AdBuddizBinding.ABLogLevel.Info
            );
          AdBuddizBinding.SetAndroidPublisherKey(cfg.adBuddiz.publisherKey);
          // Both platform setters get the same key, though the factory targets only Android.
          AdBuddizBinding.SetIOSPublisherKey(cfg.adBuddiz.publisherKey);

          // The actions are registered from onShow, so they are set up when the console is shown
          // rather than at init.
          DConsole.instance.onShow += dc => {
            var r = dc.registrarFor(AdNetwork.AdBuddiz.ToString());
            r.register("Test Mode On", AdBuddizBinding.SetTestModeActive);
            // Each lambda captures its own level because the foreach variable is fresh per
            // iteration.
            foreach (var level in new[] {
              AdBuddizBinding.ABLogLevel.Info,
              AdBuddizBinding.ABLogLevel.Debug,
              AdBuddizBinding.ABLogLevel.Error,
            }) r.register(
              $"Log Level={level}",
              () => AdBuddizBinding.SetLogLevel(level)
            );

            r.register("Has Interstitial?", AdBuddizBinding.IsReadyToShowAd);
            r.register("Show Interstitial", AdBuddizBinding.ShowAd);

            r.register("Fetch Rewarded", AdBuddizBinding.RewardedVideo.Fetch);
            r.register("Has Rewarded?", AdBuddizBinding.RewardedVideo.IsReadyToShow);
            r.register("Show Rewarded", AdBuddizBinding.RewardedVideo.Show);
          };
          return createData(default(FactoryData));
        },
        null,
        data => {
          // Only didCacheAd pushes here, so interstitial subscribers only ever receive Fetched.
          var cacheResult = new Subject<CacheResult>();
          AdBuddizManager.didCacheAd += 
            () => cacheResult.push(CacheResult.Fetched);
          return interstitialFns(
            NETWORK, AdBuddizBinding.CacheAds, AdBuddizBinding.ShowAd, 
            cacheResult, AdBuddizBinding.IsReadyToShowAd
          );
        },
        data => {
          // Handlers are attached before Show is called so a completion raised during Show is
          // still caught; didComplete resolves true and didNotComplete false.
          Fn<Future<bool>> show = () => Future<bool>.async((p, f) => {
            AdBuddizRewardedVideoManager.DidComplete complete =
              () => p.complete(true);
            AdBuddizRewardedVideoManager.DidNotComplete notComplete =
              () => p.complete(false);
            AdBuddizRewardedVideoManager.didComplete += complete;
            AdBuddizRewardedVideoManager.didNotComplete += notComplete;
            // Detaching on completion stops handlers from earlier shows piling up on the static
            // events.
            f.onComplete(_ => {
              AdBuddizRewardedVideoManager.didComplete -= complete;
              AdBuddizRewardedVideoManager.didNotComplete -= notComplete;
            });
            AdBuddizBinding.RewardedVideo.Show();
          });
          var cacheResult = new Subject<CacheResult>();
          // Any didFail maps to NoFill whatever the error argument holds.
          AdBuddizRewardedVideoManager.didFetch +=
            () => cacheResult.push(CacheResult.Fetched);
          AdBuddizRewardedVideoManager.didFail +=
            _ => cacheResult.push(CacheResult.NoFill);

          return incentivizedFns(
            NETWORK, AdBuddizBinding.RewardedVideo.Fetch, show, cacheResult,
            AdBuddizBinding.RewardedVideo.IsReadyToShow
          );
        },
        null
      );
  }
}
