/*
 * Wires the RevMob SDK into the ad network provider framework on Android. The factory takes four
 * builders: the first starts RevMob with the configured app id and a persistent GameObject whose
 * RevMobCallbacks component turns the SDK's string callbacks into observable streams and a
 * session-started future; the other three get that bundle as data and build banner, interstitial
 * and incentivized functions. Interstitial and incentivized caching creates RevMob objects only
 * once the session future completes, takes the next received or failed event as the result, and
 * pushes it into a subject the waterfall reads. Debug console actions are registered on console
 * show and use their own ad objects, apart from the ones the builders hold.
 */
using System;
using System.Collections.Generic;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  using com.beltelor.LORVARELLib.Reactive;
  class RevMobAdNet : AdNetworkProviderHelpers {
    public const AdNetwork NETWORK = AdNetwork.RevMob;

    /// <summary>
    /// Arguments are the network, the supported platforms (Android only), then the setup, banner,
    /// interstitial and incentivized builders.
    /// </summary>
    public static readonly AdNetworkProvider.Factory<RevMobFactoryData> factory =
      new AdNetworkProvider.Factory<RevMobFactoryData>(
        AdNetwork.RevMob, new[] { RuntimePlatform.Android }, initData => {
          var config = initData.cfg;
          // The same object name is passed to RevMob.Start below, and DontDestroyOnLoad keeps the
          // listener alive across scene loads.
          var gameObject = new GameObject("RevMob Callbacks Listener");
          var callbacks = gameObject.AddComponent<RevMobCallbacks>();
          UnityEngine.Object.DontDestroyOnLoad(gameObject);
          // Only an Android app id is supplied, matching the single platform this factory lists.
          var revmob = RevMob.Start(
            new Dictionary<string, string> { { "Android", config.revmob.appId } },
            gameObject.name
          );
          // This handler runs on every console show, so the three locals below are new each time
          // and objects made during an earlier showing are no longer reachable from the new
          // buttons.
          DConsole.instance.onShow += dc => {
            RevMobBanner debugPreloadedBanner = null;
            RevMobFullscreen interstitial = null;
            RevMobFullscreen rewarded = null;

            var bannerReg = dc.registrarFor("RevMob banner");
            bannerReg.register("Preload Banner", () => {
              // Keeps one preloaded banner; pressing again does nothing until Release clears the
              // reference.
              if (debugPreloadedBanner != null) return;
              var rect = config.revmob.bottomBannerRect;
              debugPreloadedBanner = revmob.CreateBanner(
                (int) rect.xMin, (int) rect.yMin, (int) rect.width, (int) rect.height
              );
            });
            bannerReg.register("Show Banner", () => {
              // F.opt turns null into an empty option, so the foreach runs zero or one time and
              // serves as a null check.
              foreach (var banner in F.opt(debugPreloadedBanner)) banner.Show();
            });
            bannerReg.register("Hide Banner", () => {
              foreach (var banner in F.opt(debugPreloadedBanner)) banner.Hide();
            });
            bannerReg.register("Release Banner", () => {
              foreach (var banner in F.opt(debugPreloadedBanner)) {
                banner.Release();
                // Clearing the reference lets Preload Banner create a new banner afterwards.
                debugPreloadedBanner = null;
              }
            });

            var reg = dc.registrarFor("RevMob fullscreen");
            // Interstitial and interstitial video share this single fullscreen object.
            reg.register(
              "Preload and cache Interstitial",
              () => { if (interstitial == null) interstitial = revmob.CreateFullscreen(); }
            );
            reg.register("Show Interstitial", () => {
              foreach (var i in F.opt(interstitial)) i.Show();
            });
            reg.register("Show Interstitial Video", () => {
              foreach (var i in F.opt(interstitial)) i.ShowVideo();
            });
            reg.register("Hide Interstitial", () => {
              foreach (var i in F.opt(interstitial)) i.Hide();
            });
            reg.register("Release Interstitial", () => {
              foreach (var i in F.opt(interstitial)) {
                i.Release();
                interstitial = null;
              }
            });

            reg.register(
              "Preload and cache Incentivized",
              () => { if (rewarded == null) rewarded = revmob.CreateRewardedVideo(); }
            );
            reg.register("Show Incentivized", () => {
              foreach (var r in F.opt(rewarded)) r.ShowRewardedVideo();
            });
            reg.register("Release Incentivized", () => {
              foreach (var r in F.opt(rewarded)) {
                r.Release();
                rewarded = null;
              }
            });
          };
          // The wrapped config, SDK and callbacks reach the other three builders as their data
          // argument.
          return createData(new RevMobFactoryData(config.revmob, revmob, callbacks));
        },
        (RevMobFactoryData data, BannerCfg.Type type) => {
          // bannerOpt and hasBanner are captured by fetch, show, hide and the debug actions, so
          // all of them share this banner type's state.
          var bannerOpt = F.none<RevMobBanner>();
          var hasBanner = false;
          // rectSolver throws for any type other than Top or Bottom, so an unsupported type fails
          // while the banner functions are built, before any fetch.
          var rect = rectSolver(type, data.config);
          if (Log.isDebug) Log.rdebug($"Creating revmob banner for {type}");
          // The int casts truncate the rect's floats toward zero, for example 12.7 becomes 12.
          Fn<RevMobBanner> createBanner = () =>
            data.revmob.CreateBanner((int) rect.xMin, (int) rect.yMin, (int) rect.width, (int) rect.height);

          var showHide = new BannerShowHideFns(
            show: () => {
              // Show needs both a held banner and a received event, so a fetched banner that has
              // not loaded yet stays hidden.
              if (hasBanner) {
                foreach (var banner in bannerOpt) banner.Show();
              }
            },
            hide: () => {
              // With reloadBannerOnHide the banner is released and dropped and hasBanner cleared, so
              // the next show does nothing until fetch runs again and bannerReceived arrives.
              if (data.config.reloadBannerOnHide) {
                foreach (var banner in bannerOpt) banner.Release();
                bannerOpt = F.none<RevMobBanner>();
                hasBanner = false;
              }
              else {
                foreach (var banner in bannerOpt) banner.Hide();
              }
            }
          );

          var cacheResult = new Subject<CacheResult>();
          // Any banner received event while this type holds a banner sets hasBanner, including the
          // one for the debug console banner, since callbacks do not say which banner loaded.
          data.callbacks.bannerReceived.subscribe(_ => {
                                                    if (bannerOpt.isEmpty) return;
                                                    hasBanner = true;
                                                    cacheResult.push(CacheResult.Success);
                                                  });
          // Unlike the received handler, failures push Fail whether or not this type holds a
          // banner.
          data.callbacks.bannerFailed.subscribe(_ => cacheResult.push(CacheResult.Fail));

          // Each fetch releases the earlier banner, if one is held, and replaces it.
          var fetch = new Action(() => {
            foreach (var banner in bannerOpt) banner.Release();
            bannerOpt = createBanner().some();
          });
          // These debug actions appear only once the session has started; if it never starts they
          // are never registered.
          data.callbacks.sessionStarted.onComplete(_ => {
            DConsole.instance.onShow += dc => {
              var reg = dc.registrarFor($"{AdNetwork.RevMob} setupBanners");
              reg.register("Fetch Banner", ()=>fetch());
              reg.register("Has Banner?", () => hasBanner);
              reg.register("Show", () => {
                foreach (var banner in bannerOpt) banner.Show();
              });
              reg.register("Hide", () => {
                foreach (var banner in bannerOpt) banner.Hide();
              });
            };
          });

          // fetch is the caching step, hasBanner reports readiness, and cacheResult carries each
          // load outcome.
          return bannerFns(AdNetwork.RevMob, fetch, ()=>hasBanner, showHide.show, showHide.hide, cacheResult);
        },
        data => {
          // Received and failed events become one stream of true or false, so the next event of
          // either kind settles a pending cache.
          var interstitialResult =
            data.callbacks.interstitialReceived.map(_ => true)
            .join(data.callbacks.interstitialFailed.map(_ => false));
          var cacheResult = new Subject<IAdStatus<ShowInterstitialFn>>();
          return new InterstitialFns(
            AdWaterfallInit.initAdWaterfall<ShowInterstitialFn>(
              AdNetwork.RevMob,
              cacheNextAd: () => {
                // Creation waits on the session future, so a cache request made before the session
                // starts is deferred until it does.
                data.callbacks.sessionStarted.onComplete(_ => {
                  var interstitial = data.revmob.CreateFullscreen();
                  // Only the first event after subscribing is taken; events carry no id, so it
                  // answers whichever fullscreen loads or fails next.
                  interstitialResult.subscribeForOneEvent(cached => {
                    if (cached) {
                      cacheResult.push(AdStatus<ShowInterstitialFn>.GotAd.create(
                        new ShowInterstitialFn(() => {
                          interstitial.Show();
                          // release after ten seconds for all cases (ad impression or not)
                          ASync.WithDelay(10, () => interstitial.Release());
                        })
                      ));
                    }
                    else {
                      interstitial.Release();
                      // The waterfall gets a general failure instead of a show function, and the
                      // unused fullscreen object is released first.
                      cacheResult.push(AdStatus<ShowInterstitialFn>.Failure.generalInstance);
                    }
                  });
                });
              },
              cacheResult: cacheResult
            )
          );
        },
        data => {
          // Same pattern as interstitials, built from the rewarded video received and failed
          // streams.
          var incentivizedResult =
              data.callbacks.incentivizedReceived.map(_ => true)
                  .join(data.callbacks.incentivizedFailed.map(_ => false))
              ;
          var cacheResult = new Subject<IAdStatus<ShowIncentivizedFn>>();
          Action cacheNextAd = () => {
            data.callbacks.sessionStarted.onComplete(_ => {
              var rewarded = data.revmob.CreateRewardedVideo();
              incentivizedResult.subscribeForOneEvent(cached => {
                if (cached) {
                  cacheResult.push(AdStatus<ShowIncentivizedFn>.GotAd.create(
                    new ShowIncentivizedFn(() => {
                      // The future is created before ShowRewardedVideo so a completion pushed
                      // during or after the call is caught; it maps that completion event to true.
                      var onFinishFuture = data.callbacks.incentivizedFinished
                          .toFuture().map(__ => true);
                      rewarded.ShowRewardedVideo();
                      // release after ten seconds for all cases (ad impression or not)
                      ASync.WithDelay(10, () => rewarded.Release());
                      return onFinishFuture;
                    })
                  ));
                }
                else {
                  rewarded.Release();
                  cacheResult.push(AdStatus<ShowIncentivizedFn>.Failure.generalInstance);
                }
              });
            });
          };

          return new IncentivizedFns(
            AdWaterfallInit.initAdWaterfall<ShowIncentivizedFn>(AdNetwork.RevMob, cacheNextAd, cacheResult)
          );
        }
      );

    /// <summary>
    /// Top maps to topBannerRect and Bottom to bottomBannerRect; any other value throws
    /// ArgumentException through F.throws, which is typed as Rect so it fits the conditional
    /// expression.
    /// </summary>
    static Rect rectSolver(BannerCfg.Type type, RevMobCfg config) { 
      return
        type == BannerCfg.Type.Top ? config.topBannerRect :
        type == BannerCfg.Type.Bottom ? config.bottomBannerRect :
        F.throws<Rect>(new ArgumentException("Unknown banner type: " + type));
    }
    
    /// <summary>
    /// Immutable bundle handed from the setup builder to the banner, interstitial and incentivized
    /// builders.
    /// </summary>
    internal struct RevMobFactoryData {
      public readonly RevMobCfg config;
      public readonly RevMob revmob;
      public readonly RevMobCallbacks callbacks;

      public RevMobFactoryData(RevMobCfg config, RevMob revmob, RevMobCallbacks callbacks) {
        this.config = config;
        this.revmob = revmob;
        this.callbacks = callbacks;
      }
    }
  }

  /// <summary>
  /// Receives RevMob SDK callbacks on the listener GameObject and republishes the ones the builders
  /// need as subjects and a session future; the rest only log.
  /// </summary>
  class RevMobCallbacks : MonoBehaviour, IRevMobListener, IMB_Awake {
    readonly Subject<Unit>
      _bannerReceived = new Subject<Unit>(),
      _interstitialReceived = new Subject<Unit>(),
      _bannerFailed = new Subject<Unit>(),
      _interstitialFailed = new Subject<Unit>(),
      _incentivizedReceived = new Subject<Unit>(),
      _incentivizedFailed = new Subject<Unit>();

    /// <summary>
    /// Written only by SessionIsStarted; sessionStarted is its read side, and both are null until
    /// Awake runs.
    /// </summary>
    Promise<Unit> _sessionStarted;
    public Future<Unit> sessionStarted { get; private set; }
    public IObservable<Unit> bannerReceived { get { return _bannerReceived; } }
    public IObservable<Unit> interstitialReceived { get { return _interstitialReceived; } }
    public IObservable<Unit> bannerFailed { get { return _bannerFailed; } }
    public IObservable<Unit> interstitialFailed { get { return _interstitialFailed; } }
    public IObservable<Unit> incentivizedReceived { get { return _incentivizedReceived; } }
    public IObservable<Unit> incentivizedFailed { get { return _incentivizedFailed; } }

    static void log(string type, string msg) {
      if (Log.isDebug) Log.rdebug($"RevMob {type}: {msg}");
    }

    public void Awake() {
      // AddComponent runs Awake on an active object right away, so sessionStarted is set before
      // the setup builder reads it.
      sessionStarted = Future<Unit>.async(out _sessionStarted);
    }

    #region Callbacks
    #region Session callbacks

    public void SessionIsStarted() {
      log("SessionIsStarted", "");
      // tryComplete lets only the first session event complete the future; later ones do nothing.
      _sessionStarted.tryComplete(F.unit);
    }

    /// <summary>
    /// A failed start only logs, so sessionStarted stays incomplete and interstitial and
    /// incentivized caching never gets past its wait.
    /// </summary>
    public void SessionNotStarted(string message) {
      log("SessionNotStarted", message);
    }
    #endregion

    #region Ads callbacks
    /// <summary>
    /// Both fullscreen and video count as interstitials, matching the shared fullscreen object that
    /// serves Show and ShowVideo.
    /// </summary>
    static bool isInterstitial(string adType) {
      return adType == RevMob.ADTYPE.FULLSCREEN || adType == RevMob.ADTYPE.VIDEO;
    }

    /// <summary>
    /// Rewarded video types are not routed here; their received event comes from
    /// RewardedVideoLoaded instead.
    /// </summary>
    public void AdDidReceive(string revMobAdType) {
      log("AdDidReceive", revMobAdType);
      if (revMobAdType == RevMob.ADTYPE.BANNER) {
        _bannerReceived.push(F.unit);
      }
      else if (isInterstitial(revMobAdType)) {
        _interstitialReceived.push(F.unit);
      }
    }

    public void AdDidFail(string revMobAdType) {
      log("AdDidFail", revMobAdType);
      if (revMobAdType == RevMob.ADTYPE.BANNER) {
        _bannerFailed.push(F.unit);
      }
      else if (isInterstitial(revMobAdType)) {
        _interstitialFailed.push(F.unit);
      }
      else if (revMobAdType == RevMob.ADTYPE.REWARDED_VIDEO) {
        _incentivizedFailed.push(F.unit);
      }
    }

    public void AdDisplayed(string revMobAdType) {
      log("AdDisplayed", revMobAdType);
    }

    public void UserClickedInTheAd(string revMobAdType) {
      log("UserClickedInTheAd", revMobAdType);
    }

    public void UserClosedTheAd(string revMobAdType) {
      log("UserClosedTheAd", revMobAdType);
    }

    public void VideoLoaded() {
      log("VideoLoaded", "");
    }

    public void VideoNotCompletelyLoaded() {
      log("VideoNotCompletelyLoaded", "");
    }

    public void VideoStarted() {
      log("VideoStarted", "");
    }

    public void VideoFinished() {
      log("VideoFinished", "");
    }

    public void RewardedVideoLoaded() {
      log("RewardedVideoLoaded", "");
      // This is the only source of incentivizedReceived, and it settles the pending incentivized
      // cache as success.
      _incentivizedReceived.push(F.unit);
    }

    public void RewardedVideoNotCompletelyLoaded() {
      log("RewardedVideoNotCompletelyLoaded", "");
    }

    public void RewardedVideoStarted() {
      log("RewardedVideoStarted", "");
    }

    public void RewardedVideoFinished() {
      log("RewardedVideoFinished", "");
    }

    readonly Subject<Unit> _incentivizedFinished = new Subject<Unit>();
    public IObservable<Unit> incentivizedFinished { get { return _incentivizedFinished; } }

    /// <summary>
    /// Completion, not RewardedVideoFinished, feeds incentivizedFinished, which the incentivized
    /// show function maps to its true result.
    /// </summary>
    public void RewardedVideoCompleted() {
      log("RewardedVideoCompleted", "");
      _incentivizedFinished.push(F.unit);
    }

    public void RewardedPreRollDisplayed() {
      log("RewardedPreRollDisplayed", "");
    }
    #endregion
    #endregion
  }
}
