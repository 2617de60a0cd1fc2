/*
 * Sets up AppLovin's Android plugin as an ad network factory offering interstitial and
 * incentivized ads but no banners. The initializer creates a persistent callbacks `GameObject` and
 * names it as the ad listener before the SDK is initialized. It then sets the key and adds debug
 * console actions. The interstitial and incentivized paths each push load results from the shared
 * callbacks into their own `Subject`. The incentivized show call returns a future that the reward
 * callbacks settle.
 */
using System;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  class AppLovinAdNet : AdNetworkProviderHelpers {
    const AdNetwork NETWORK = AdNetwork.AppLovin;

    struct FactoryData {
      public readonly AppLovin sdk;
      public readonly AppLovinCallbacks callbacks;

      public FactoryData(AppLovin sdk, AppLovinCallbacks callbacks) {
        this.sdk = sdk;
        this.callbacks = callbacks;
      }
    }

    public static readonly AdNetworkProvider.IFactory factory =
      new AdNetworkProvider.Factory<FactoryData>(
        network: AdNetwork.AppLovin,
        supportedPlatforms: new[] { RuntimePlatform.Android },
        initializer: initData => {
          var cfg = initData.cfg;
          var appLovin = AppLovin.getDefaultPlugin();
          // `callbacks.name` is the `GameObject`'s name, `"applovin callbacks"`, because a Unity
          // component reports its object's name.
          var callbacks = new GameObject("applovin callbacks").AddComponent<AppLovinCallbacks>();
          // SetAdListener MUST be called before initializeSdk.
          appLovin.setAdListener(callbacks.name);
          // Keeps the callbacks object alive across scene loads, so the name given to the SDK
          // keeps pointing at an existing object.
          UnityEngine.Object.DontDestroyOnLoad(callbacks);
          if (ObroVia.adNetworkLogging.value) {
            callbacks.eventReceived += logger<string>(NETWORK, "eventReceived");
          }
          appLovin.setSdkKey(cfg.appLovin.sdkKey);
          appLovin.initializeSdk();

          DConsole.instance.onShow += dc => {
            var registrar = dc.registrarFor(NETWORK.ToString());
            registrar.register("Preload interstitial", appLovin.preloadInterstitial);
            registrar.register("Interstitial loaded?", appLovin.hasPreloadedInterstitial);
            registrar.register("Show Interstitial", () => appLovin.showInterstitial());
            registrar.register("Load Incentivized", appLovin.loadIncentInterstitial);
            registrar.register("Has Incentivized?", appLovin.isIncentInterstitialReady);
            registrar.register("Show Incentivized", () => appLovin.showIncentInterstitial());
          };

          return createData(new FactoryData(appLovin, callbacks));
        }, createBannerFns: null, createInterstitialFns: data => {
          var cacheResult = new Subject<CacheResult>();
          // Each call adds a handler to the shared callbacks: `true` pushes `Ad` and `false`
          // pushes `Fail`.
          data.callbacks.onInterstitialLoad += success =>
            cacheResult.push(success ? CacheResult.Ad : CacheResult.Fail);
          return interstitialFns(
            NETWORK, data.sdk.preloadInterstitial, () => data.sdk.showInterstitial(), cacheResult,
            data.sdk.hasPreloadedInterstitial
          );
        }, createIncentivizedFns: data => {
          var cacheResult = new Subject<CacheResult>();
          data.callbacks.onRewardedLoad += success =>
            cacheResult.push(success ? CacheResult.Ad : CacheResult.Fail);
          // Each show makes a new future. Approval completes it with `true`; rejection, timeout or
          // an early close completes it with `false`.
          Fn<Future<bool>> show = () => Future<bool>.async((p, f) => {
            Action
              rewardSuccess = () => p.complete(true),
              rewardFailure = () => p.complete(false);
            // Subscribed before `showIncentInterstitial` runs, so a callback raised during that
            // call still completes this future.
            data.callbacks.onRewardApproved += rewardSuccess;
            data.callbacks.onRewardRejected += rewardFailure;
            data.callbacks.onRewardTimeout += rewardFailure;
            data.callbacks.onUserClosedEarly += rewardFailure;
            // Unsubscribes all four handlers once the future completes, so later shows cannot
            // complete this earlier promise.
            f.onComplete(_ => {
              data.callbacks.onRewardApproved -= rewardSuccess;
              data.callbacks.onRewardRejected -= rewardFailure;
              data.callbacks.onRewardTimeout -= rewardFailure;
              data.callbacks.onUserClosedEarly -= rewardFailure;
            });
            data.sdk.showIncentInterstitial();
          });
          return incentivizedFns(
            NETWORK, data.sdk.loadIncentInterstitial, show, cacheResult,
            data.sdk.isIncentInterstitialReady
          );
        }
      );
  }
}
