using System;
using System.Collections.Generic;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;
using LazyAgentStart = com.beltelor.LORVARELLib.Functional.LazyVal<
  com.beltelor.LORVARELLib.Functional.Unit
>;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// One-time SDK setup shared by the Supersonic interstitial, rewarded video and offerwall paths.
  /// </summary>
  static class SupersonicAdNetHelpers {
    /// <summary>
    /// Lazy, so the events GameObject is created and the agent started at most once, on first use,
    /// however many providers force it.
    /// </summary>
    public static readonly LazyAgentStart startAgent = F.lazy(
      () => {
        if (Log.isDebug) Log.rdebug("Initializing SuperSonic AdNet");
        var gameObject = new GameObject();
        gameObject.AddComponent<SupersonicEvents>();
        Supersonic.Agent.start();
        return F.unit;
      }
    );
    
    /// <summary>
    /// Each ad type is initialised once per app key through Once, so the console buttons and the
    /// provider factories can both call run without repeating SDK initialisation.
    /// </summary>
    public static readonly Once<string, Unit> initializeInterstitials = Once.from<string>().to(appKey => {
      Supersonic.Agent.initInterstitial(appKey, ObroViaAnalytics.clientId.value);
      return F.unit;
    });
    
    public static readonly Once<string, Unit> initializeRewardedVideo = Once.from<string>().to(appKey => {
      Supersonic.Agent.initRewardedVideo(appKey, ObroViaAnalytics.clientId.value);
      return F.unit;
    });

    public static readonly Once<string, Unit> initializeOfferwall = Once.from<string>().to(appKey => {
      Supersonic.Agent.initOfferwall(appKey, ObroViaAnalytics.clientId.value);
      return F.unit;
    });
  } 

  struct SupersonicFactoryData {
    public readonly SupersonicCfg cfg;

    public SupersonicFactoryData(SupersonicCfg cfg) {
      this.cfg = cfg;
    }
  }

  /// <summary>
  /// Ad provider for the Supersonic network: interstitials and rewarded videos on Android, with
  /// optional event logging and debug console controls.
  /// </summary>
  class SupersonicAdNet : AdNetworkProviderHelpers {
    const AdNetwork NETWORK = AdNetwork.Supersonic;

    public static readonly AdNetworkProvider.IFactory factory = 
      new AdNetworkProvider.Factory<SupersonicFactoryData>(
        AdNetwork.Supersonic, new[] { RuntimePlatform.Android }, initData => {
          // Runs before the agent is started so the callback handling is in place before any SDK
          // event can arrive.
          SupersonicEvents.FixedBadCallbackName();

          var cfg = initData.cfg.supersonic;
          SupersonicAdNetHelpers.startAgent.getM();

          // Logging handlers are added once at factory init and stay attached; they sit alongside
          // the provider's own handlers rather than replacing them.
          if (ObroVia.adNetworkLogging.value) {
            SupersonicEvents.onRewardedVideoInitSuccessEvent += logger0(NETWORK, "onRewardedVideoInitSuccessEvent");
            SupersonicEvents.onRewardedVideoInitFailEvent += logger<SupersonicError>(NETWORK, "onRewardedVideoInitFailEvent");
            //The event fires when the Rewarded Video ad view has opened.
            SupersonicEvents.onRewardedVideoAdOpenedEvent += logger0(NETWORK, "onRewardedVideoAdOpenedEvent");

            //The event fires when the Rewarded Video ad view has closed.
            SupersonicEvents.onRewardedVideoAdClosedEvent += logger0(NETWORK, "onRewardedVideoAdClosedEvent");

            //Invoked when the video ad starts playing.
            SupersonicEvents.onVideoStartEvent +=	logger0(NETWORK, "onVideoStartEvent");

            //Invoked when the video ad finishes playing.
            SupersonicEvents.onVideoEndEvent += logger0(NETWORK, "onVideoEndEvent");

            //Note: the events below are not available for all supported rewarded video ad networks. Check which events are available per ad network you choose to include in your build.
            //We recommend only using events which register to ALL ad networks you include in your build.

            //Invoked when the user completed the video and should be rewarded. 
            //If using server-to-server callbacks you may ignore this events and wait for the ad network server callback.
            SupersonicEvents.onRewardedVideoAdRewardedEvent += logger<SupersonicPlacement>(NETWORK, "onRewardedVideoAdRewardedEvent");

            //Invoked when there is a change in the ad availability status.
            //@param - value - will change to YES when ad is available. And to NO when there is no ad available. 
            SupersonicEvents.onVideoAvailabilityChangedEvent += logger<bool>(NETWORK, "onVideoAvailabilityChangedEvent");

            //This event will notify you when the web server has initialized.	
            SupersonicEvents.onInterstitialInitSuccessEvent += logger0(NETWORK, "onInterstitialInitSuccessEvent");

            //This event will notify you when the web server has failed to initialized.
            SupersonicEvents.onInterstitialInitFailedEvent += logger<SupersonicError>(NETWORK, "onInterstitialInitFailedEvent");

            //The event will notify you when an interstitial ad readying process has failed. 
            SupersonicEvents.onInterstitialLoadFailedEvent += logger<SupersonicError>(NETWORK, "onInterstitialLoadFailedEvent");

            //Invoked when an interstitial ad is ready to be shown.
            SupersonicEvents.onInterstitialReadyEvent += logger0(NETWORK, "onInterstitialReady");

            //Invoked right before the Interstitial screen is about to open.
            SupersonicEvents.onInterstitialShowSuccessEvent += logger0(NETWORK, "onInterstitialShowSuccessEvent");

            //Invoked when the Interstitial Ad Unit has failed to show.
            //@param error The reason for the error
            SupersonicEvents.onInterstitialShowFailedEvent += logger<SupersonicError>(NETWORK, "onInterstitialShowFailedEvent");

            //Invoked when end user clicked on the interstitial ad
            SupersonicEvents.onInterstitialClickEvent += logger0(NETWORK, "onInterstitialClickEvent");

            //Invoked when the ad is closed and the user is about to return to the application.
            SupersonicEvents.onInterstitialCloseEvent += logger0(NETWORK, "onInterstitialCloseEvent");

            //Invoked when the initialization process has succeeded.
            SupersonicEvents.onOfferwallInitSuccessEvent += logger0(NETWORK, "onOfferwallInitSuccessEvent");

            //Invoked when the initialization process has failed.
            SupersonicEvents.onOfferwallInitFailEvent += logger<SupersonicError>(NETWORK, "onOfferwallInitFailEvent");

            //Invoked when the Offerwall successfully loads for the user.	
            SupersonicEvents.onOfferwallOpenedEvent += logger0(NETWORK, "onOfferwallOpenedEvent");

            //Invoked when the method showOfferWall with placement fails to show.
            SupersonicEvents.onOfferwallShowFailEvent += logger<SupersonicError>(NETWORK, "onOfferwallShowFailEvent");

            //Invoked when the Offerwall is closed.
            SupersonicEvents.onOfferwallClosedEvent += logger0(NETWORK, "onOfferwallClosedEvent");
 
            //Invoked each time a user completes an offer and the user's balance went up. This callback is not returned if no credit were given (i.e. no round was completed).
            SupersonicEvents.onOfferwallAdCreditedEvent += logger<Dictionary<string, object>>(NETWORK, "onOfferwallAdCreditedEvent"); 
            
            //Invoked when retrieving the Offerwall credits has failed.
            SupersonicEvents.onGetOfferwallCreditsFailEvent += logger<SupersonicError>(NETWORK, "onGetOfferwallCreditsFailEvent");
          }

          // Console entries call the same Once initialisers as the providers, so using them after
          // a provider has already initialised repeats nothing.
          DConsole.instance.onShow += 
            dc => {
              var reg = dc.registrarFor(NETWORK.ToString());
              reg.register("Init interstitials", () => SupersonicAdNetHelpers.initializeInterstitials.run(cfg.appKey));
              reg.register("Init rewarded video", () => SupersonicAdNetHelpers.initializeRewardedVideo.run(cfg.appKey));
              reg.register("Incentivized", () => Supersonic.Agent.showRewardedVideo(cfg.incentivizedName));
              reg.register("RewardedVideo", () => Supersonic.Agent.showRewardedVideo(cfg.videoName));
              reg.register("Incentivized is Capped", () => Supersonic.Agent.isRewardedVideoPlacementCapped(cfg.incentivizedName));
              reg.register("RewardedVideo is Capped", () => Supersonic.Agent.isRewardedVideoPlacementCapped(cfg.videoName));
              reg.register("Init offerwall", () => SupersonicAdNetHelpers.initializeOfferwall.run(cfg.appKey));
            };

          return AdNetworkProviderHelpers.createData(new SupersonicFactoryData(cfg));
        }, null,
        data => {
          var onAvailabilityChange = new Subject<CacheResult>();
          // These handlers are never removed, so each call of this factory adds another set that
          // pushes to its own subject.
          SupersonicEvents.onInterstitialReadyEvent += () => onAvailabilityChange.push(CacheResult.Ad);
          SupersonicEvents.onInterstitialLoadFailedEvent += _ => onAvailabilityChange.push(CacheResult.Fail);
          SupersonicEvents.onInterstitialInitFailedEvent += error => {
            if (Log.isError) Log.error($"{NETWORK}|onInterstitialLoadFailedEvent: {error}");
          };

          // Loading must wait for interstitial init success; the promise is created before init is
          // run so a success event raised during run is not missed.
          var initedFtr = Future<Unit>.async(p => {
            // tryComplete rather than complete, since the init success event can fire more than
            // once.
            SupersonicEvents.onInterstitialInitSuccessEvent += () => 
              p.tryComplete(F.unit);
          });
          SupersonicAdNetHelpers.initializeInterstitials.run(data.cfg.appKey);

          return interstitialFns(
            NETWORK,
            () => initedFtr.onComplete(_ => Supersonic.Agent.loadInterstitial()),
            () => Supersonic.Agent.showInterstitial(),
            onAvailabilityChange, () => Supersonic.Agent.isInterstitialReady()
          );
        }, data => {
          // Each call shows a rewarded video and resolves true when the reward event fires, or
          // false on close or show failure, whichever comes first.
          var incentivized =
            new Fn<Future<bool>>(() => Future<bool>.async((p, f) => {
              Action<SupersonicPlacement> didComplete = _ => p.complete(true);
              Action didNotComplete = () => p.complete(false);
              Action<SupersonicError> showFailed = _ => didNotComplete();
              SupersonicEvents.onRewardedVideoAdRewardedEvent += didComplete;
              SupersonicEvents.onRewardedVideoAdClosedEvent += didNotComplete;
              SupersonicEvents.onRewardedVideoShowFailEvent += showFailed;

              // Handlers are detached once the future completes, so one playback's events never
              // resolve a later future.
              f.onComplete(_ => {
                SupersonicEvents.onRewardedVideoAdRewardedEvent -= didComplete;
                SupersonicEvents.onRewardedVideoAdClosedEvent -= didNotComplete;
                SupersonicEvents.onRewardedVideoShowFailEvent -= showFailed;
              });

              Supersonic.Agent.showRewardedVideo(data.cfg.incentivizedName);
            }));

          var onAvailabilityChange = new Subject<CacheResult>();
          // Tracks the previous availability so losing a cached ad is reported as Expired, while
          // being unavailable with nothing cached before is reported as Fail. For example true
          // then false gives Ad then Expired; false then false gives Fail twice.
          bool hasAdCached = false;
          // Subscribed before rewarded video init runs so the first availability change is caught.
          SupersonicEvents.onVideoAvailabilityChangedEvent += available => {
            onAvailabilityChange.push(
              available ? CacheResult.Ad : (hasAdCached ? CacheResult.Expired : CacheResult.Fail)
              );
            hasAdCached = available;
          };
          SupersonicAdNetHelpers.initializeRewardedVideo.run(data.cfg.appKey);

          return incentivizedFns(
            NETWORK, 
            () => { }, 
            incentivized, onAvailabilityChange, () => Supersonic.Agent.isRewardedVideoAvailable()
          );
        },
        null
      );
  }
}
