/*
 * Connects the FlyMob ad SDK to the ad network provider system through a single static factory for
 * Android and iPhone. The init step applies do-not-track and COPPA settings from the FlyMob
 * config, turns on SDK testing when ad test mode is on, and adds FlyMob controls to the debug
 * console. It then wraps the config in FactoryData. The interstitial step reads that config to
 * build an interstitial, adapts its SDK callbacks into events through a listener, and hands load,
 * show, cache results and a readiness check to interstitialFns. Logging handlers are attached to
 * listeners only when ad network logging is enabled.
 */
using System;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Ads;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  public class FlyMobAdNet : AdNetworkProviderHelpers {
    const AdNetwork NETWORK = AdNetwork.FlyMob;

    public static readonly AdNetworkProvider.IFactory factory =
      new AdNetworkProvider.Factory<FactoryData>(
        AdNetwork.FlyMob, new[] {
          RuntimePlatform.Android,
          RuntimePlatform.IPhonePlayer
        }, initData => {
          var cfg = initData.cfg.flyMob;
          FlyMob.SetDnt(cfg.doNotTrack);
          FlyMob.SetCoppa(cfg.coppa);
          // Testing is only ever switched on here; when test mode is off the SDK's own setting is
          // left as it is.
          if (ObroVia.adNetworkTestMode.value) FlyMob.SetTesting(true);
          // A new handler body runs on every console show, so each show registers its controls
          // again with its own interstitial variable set to null.
          DConsole.instance.onShow += dc => {
            var reg = dc.registrarFor(AdNetwork.FlyMob.ToString());
            reg.register("Version", () => FlyMob.VERSION);
            reg.registerToggle("Coppa", FlyMob.IsCoppa, FlyMob.SetCoppa);
            reg.registerToggle("Do Not Track", FlyMob.IsDnt, FlyMob.SetDnt);
            reg.registerToggle("Debug Mode", FlyMob.IsDebugMode, FlyMob.SetDebugMode);
            reg.registerToggle("Testing", FlyMob.IsTesting, FlyMob.SetTesting);

            FlyMobInterstitial interstitial = null;
            // Wraps the interstitial captured by this show through F.opt; the Load, Show and
            // Destroy entries receive it through this function.
            HasObjFn<FlyMobInterstitial> hasInterstitial = () => F.opt(interstitial);
            reg.register("Create Interstitial", () => {
              interstitial = new FlyMobInterstitial(cfg.interstitialZoneId);
              var l = new InterstitialListener();
              registerInterstitialLogging(l);
              interstitial.AddListener(l);
            });
            reg.register("Load Interstitial", hasInterstitial, v => v.Load());
            reg.register("Show Interstitial", hasInterstitial, v => v.Show());
            reg.register("Destroy Interstitial", hasInterstitial, v => {
              v.OnDestroy();
              // Clearing the reference after OnDestroy means the entries above no longer receive
              // the destroyed instance.
              interstitial = null;
            });
          };
          return createData(new FactoryData(cfg));
        }, createInterstitialFns: data => {
          var interstitial = new FlyMobInterstitial(data.cfg.interstitialZoneId);
          var listener = new InterstitialListener();
          registerInterstitialLogging(listener);
          // Turns the listener callbacks into a stream of cache results, which is passed to
          // interstitialFns.
          var cacheResult = new Subject<CacheResult>();

          listener.loaded += () => cacheResult.push(CacheResult.SUCCESS);
          listener.failed += () => cacheResult.push(CacheResult.FAILED);
          // Expiry is reported as CACHE_EXPIRED rather than FAILED, so callers can tell a stale ad
          // from a failed load.
          listener.expired += () => cacheResult.push(CacheResult.CACHE_EXPIRED);
          interstitial.AddListener(listener);

          // The readiness check stays false until the action posted through runOnUI has run, even
          // if IsLoaded already returns true.
          var uiDone = false;
          AndroidActivity.runOnUI(() => uiDone = true);
          return interstitialFns(
            AdNetwork.FlyMob, () => interstitial.Load(), () => interstitial.Show(),
            cacheResult, () => uiDone && interstitial.IsLoaded()
          );
        });

    /// <summary>
    /// Carries the FlyMob config from the init step to createInterstitialFns.
    /// </summary>
    struct FactoryData {
      public readonly FlyMobCfg cfg;

      public FactoryData(FlyMobCfg cfg) {
        this.cfg = cfg;
      }
    }

    /// <summary>
    /// The logging flag is read once when this is called, so changing it later neither adds nor
    /// removes handlers; these handlers sit alongside any cache-result handlers on the same events.
    /// </summary>
    static void registerInterstitialLogging(InterstitialListener listener) {
      if (!ObroVia.adNetworkLogging.value) return;
      listener.loaded += logger0(NETWORK, "interstitial loaded");
      listener.failed += logger0(NETWORK, "interstitial failed");
      listener.shown += logger0(NETWORK, "interstitial shown");
      listener.clicked += logger0(NETWORK, "interstitial clicked");
      listener.closed += logger0(NETWORK, "interstitial closed");
      listener.expired += logger0(NETWORK, "interstitial expired");
    }

    /// <summary>
    /// Follows the same pattern for rewarded video events, adding the started and completed
    /// callbacks.
    /// </summary>
    static void registerRewardedLogging(RewardedListener listener) {
      if (!ObroVia.adNetworkLogging.value) return;
      listener.loaded += logger0(NETWORK, "rewarded loaded");
      listener.failed += logger0(NETWORK, "rewarded failed");
      listener.shown += logger0(NETWORK, "rewarded shown");
      listener.closed += logger0(NETWORK, "rewarded closed");
      listener.expired += logger0(NETWORK, "rewarded expired");
      listener.started += logger0(NETWORK, "rewarded started");
      listener.completed += logger0(NETWORK, "rewarded completed");
    }

    /// <summary>
    /// Implements the SDK listener interface by raising one C# event per callback; each passes a
    /// lambda that reads the event field to BaseAdListenerOps.invoke.
    /// </summary>
    class InterstitialListener : IFlyMobInterstitialListener {
      public event Action loaded;
      public event Action failed;
      public event Action shown;
      public event Action clicked;
      public event Action closed;
      public event Action expired;

      public void FlyMobInterstitialLoaded() => BaseAdListenerOps.invoke(() => loaded);
      public void FlyMobInterstitialFailed() => BaseAdListenerOps.invoke(() => failed);
      public void FlyMobInterstitialShown() => BaseAdListenerOps.invoke(() => shown);
      public void FlyMobInterstitialClicked() => BaseAdListenerOps.invoke(() => clicked);
      public void FlyMobInterstitialClosed() => BaseAdListenerOps.invoke(() => closed);
      public void FlyMobInterstitialExpired() => BaseAdListenerOps.invoke(() => expired);
    }

    /// <summary>
    /// Rewarded video counterpart of InterstitialListener, with no clicked event but with started
    /// and completed events.
    /// </summary>
    class RewardedListener : IFlyMobRewardedVideoListener {
      public event Action loaded;
      public event Action failed;
      public event Action shown;
      public event Action closed;
      public event Action expired;
      public event Action started;
      public event Action completed;

      public void FlyMobRewardedVideoLoaded() => BaseAdListenerOps.invoke(() => loaded);
      public void FlyMobRewardedVideoFailed() => BaseAdListenerOps.invoke(() => failed);
      public void FlyMobRewardedVideoShown() => BaseAdListenerOps.invoke(() => shown);
      public void FlyMobRewardedVideoClosed() => BaseAdListenerOps.invoke(() => closed);
      public void FlyMobRewardedVideoStarted() => BaseAdListenerOps.invoke(() => started);
      public void FlyMobRewardedVideoCompleted() => BaseAdListenerOps.invoke(() => completed);
      public void FlyMobRewardedVideoExpired() => BaseAdListenerOps.invoke(() => expired);
    }
  }
}
