/*
 * Provides the Smaato video interstitial network on Android, reusing the one-time Java setup from
 * SmaatoAdNet.lazyInit. Init builds one VAST listener and one rewarded listener and stores both in
 * FactoryData. With logging on, it also hooks log handlers and a console command that builds video
 * interstitials on the shared VAST listener. The interstitial lambda creates an ad on that same
 * stored listener and turns its ready and failure events into CacheResult pushes; no banner
 * functions are given.
 */
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Android.Bindings;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using static com.beltelor.ObroVia.AdNetworks.AdNetworkProvider;

namespace com.beltelor.ObroVia.AdNetworks {
  class SmaatoVideoAdNet : AdNetworkProviderHelpers {
    public new const AdNetwork NETWORK = AdNetwork.SmaatoVideo;

    static void setupVideoDebugListeners(string prefix, SmaatoVASTAdListener videoListener) {
      videoListener.failedToLoadAd += logger0(NETWORK, $"{prefix} failedToLoadAd");
      videoListener.readyToShow += logger0(NETWORK, $"{prefix} readyToShow");
      videoListener.willOpenLandingPage += logger0(NETWORK, $"{prefix} willOpenLandingPage");
      videoListener.willClose += logger0(NETWORK, $"{prefix} willClose");
      videoListener.willShow += logger0(NETWORK, $"{prefix} willShow");
    }
    static void setupRewardedVideoDebugListeners(string prefix, SmaatoRewardedVideoListener listener) {
      listener.rewardedVideoStarted += logger0(NETWORK, $"{prefix} rewardedVideoStarted");
      listener.firstQuartileCompleted += logger0(NETWORK, $"{prefix} firstQuartileCompleted");
      listener.secondQuartileCompleted += logger0(NETWORK, $"{prefix} secondQuartileCompleted");
      listener.thirdQuartileCompleted += logger0(NETWORK, $"{prefix} thirdQuartileCompleted");
      listener.rewardedVideoCompleted += logger0(NETWORK, $"{prefix} rewardedVideoCompleted");
    }

    public static readonly AdNetworkProvider.IFactory factory = new Factory<FactoryData>(
      NETWORK, new[] { RuntimePlatform.Android },
      initData => {
        var config = initData.cfg;
        var videoListener = new SmaatoVASTAdListener();
        var rewardedListener = new SmaatoRewardedVideoListener();
        SmaatoAdNet.lazyInit.getM();
        if (ObroVia.adNetworkLogging.value) {
          setupVideoDebugListeners("Video", videoListener);
          // The rewarded listener gets the general video log handlers under its own prefix, then
          // its quartile and completion handlers.
          setupVideoDebugListeners("Rewarded", rewardedListener);

          setupRewardedVideoDebugListeners("Rewarded", rewardedListener);
          // Console commands are registered only when logging is on, unlike SmaatoAdNet, which
          // registers them regardless.
          DConsole.instance.onShow += dc => {
            var smaato = dc.registrarFor(NETWORK.ToString());
            SmaatoAdNet.registerDConsole(smaato, "interstitial", () => SmaatoInterstitialVideo.a(config.smaato, videoListener));
          };
        }

        return createData(new FactoryData(config.smaato, videoListener, rewardedListener));
      },
      null,
      data => {
        Subject<CacheResult> cacheResult = new Subject<CacheResult>();
        // These handlers attach to the listener held in FactoryData, which every interstitial
        // built here, and the console command, also use.
        data.videoInterstitialListener.failedToLoadAd += () => cacheResult.push(CacheResult.ErrorLoading);
        data.videoInterstitialListener.readyToShow += () => cacheResult.push(CacheResult.Available);

        var interstitial = SmaatoInterstitialVideo.a(data.cfg, data.videoInterstitialListener);
        return interstitialFns(NETWORK,
          () => interstitial.onComplete(v => v.load()),
          () => interstitial.onComplete(v => v.show()),
          cacheResult,
          null
        );
      }, null, null
    );

    /// <summary>
    /// Carries the config and the listeners built once in init to each interstitial creation.
    /// </summary>
    internal struct FactoryData {
      public readonly SmaatoCfg cfg;
      public readonly SmaatoVASTAdListener videoInterstitialListener;
      public readonly SmaatoRewardedVideoListener rewardedListener;

      public FactoryData(SmaatoCfg cfg, SmaatoVASTAdListener videoInterstitialListener, SmaatoRewardedVideoListener rewardedListener) {
        this.cfg = cfg;
        this.videoInterstitialListener = videoInterstitialListener;
        this.rewardedListener = rewardedListener;
      }
    }
  }
}
