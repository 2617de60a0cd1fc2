/*
 * Helpers that adapt each ad network's load, check and show calls into the waterfall's banner,
 * interstitial and incentivized function sets. The public builders wrap a show action with an
 * optional availability check, then pass it to waterfallFns. waterfallFns merges the network's
 * CacheResult stream with a local subject and turns the results into ad statuses for
 * AdWaterfallInit. The class also decides tablet versus phone, builds debug loggers, and starts a
 * backoff polling coroutine. It also registers debug-console commands that drive a single banner
 * or interstitial held in a closure.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Ads;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;
using Coroutine = com.beltelor.LORVARELLib.Concurrent.Coroutine;

namespace com.beltelor.ObroVia.AdNetworks {
  using com.beltelor.LORVARELLib.Reactive;
  public abstract class AdNetworkProviderHelpers {
    /// <summary>
    /// Four results the waterfall understands; every alias below shares the underlying byte of one
    /// of them, so a switch over the four covers every named member.
    /// </summary>
    public enum CacheResult : byte {
      Ad, Fail, NoFill, Expired,
      // Other names that adapters use for the same results.
      Available = Ad, Fetched = Ad, Loaded = Ad, OK = Ad, Success = Ad, SUCCESS = Ad,
      ErrorLoading = Fail, Failed = Fail, FAILED = Fail, Failure = Fail, NOT_LOADED = Fail,
      ErrorNoFill = NoFill, NotAvailable = NoFill,
      CACHE_EXPIRED = Expired, Disposed = Expired
    }

    /// <summary>
    /// Every BannerCfg.Type value, read once when the class is first used.
    /// </summary>
    public static readonly ImmutableArray<BannerCfg.Type> bannerTypes = EnumUtils.GetValues<BannerCfg.Type>().ToImmutableArray();

    public static bool isTablet {
      get {
        // Android asks the activity; other platforms estimate the diagonal from pixel size and
        // Screen.dpi.
        if (Application.platform == RuntimePlatform.Android) return AndroidActivity.isTablet;
        
        // While a more accurate formula for determining the screen size in inches
        // would need the exact screen diagonal, this is a sufficiently good approximation.
        var divX = Screen.width / Screen.dpi;
        var divY = Screen.height / Screen.dpi;
        // Example: 1080 by 1920 pixels at 440 dpi gives about 2.45 and 4.36 inches, a diagonal
        // near 5.0, so not a tablet.
        var screenInches = Mathf.Sqrt(divX * divX + divY * divY);
        if (Log.isDebug) Log.rdebug(
          $"isTablet: w={Screen.width} h={Screen.height} xdpi={Screen.dpi} ydpi={Screen.dpi} " +
          $"size={screenInches} divw={divX} divh={divY}"
        );
        // Diagonals of 6 inches or more count as tablets.
        return screenInches >= 6;
      }
    }

    public static void log<A>(AdNetwork network, string prefix, A a) {
      // The message string is only built when debug logging is on.
      if (Log.isDebug) Log.rdebug($"{network}|{prefix}: {a}");
    }
    public static Act<A> loggerAct<A>(AdNetwork network, string prefix) =>
      a => log(network, prefix, a);
    public static Action<A> logger<A>(AdNetwork network, string prefix) {
      // Adapts the Act to a System.Action through its Invoke method.
      return loggerAct<A>(network,prefix).Invoke;
    }

    public static void log0(AdNetwork network, string prefix) {
      if (Log.isDebug) Log.rdebug($"{network}|{prefix}");
    }

    public static Action logger0(AdNetwork network, string prefix) {
      return () => log0(network, prefix);
    }

    /// <summary>
    /// Overload for networks with no signals; it passes AdNetworkSignals.empty.
    /// </summary>
    public static AdNetworkProvider.Factory<Data>.InitializerResult createData<Data>(Data data) => 
      new AdNetworkProvider.Factory<Data>.InitializerResult(data, AdNetworkSignals.empty);
    public static AdNetworkProvider.Factory<Data>.InitializerResult createData<Data>(Data data, AdNetworkSignals signals) =>
      new AdNetworkProvider.Factory<Data>.InitializerResult(data, signals);

    /// <param name="delayS">How much time has to pass before we check again after the first unsuccessful check.</param>
    /// <param name="multiplier">Multiplier to use with each check.</param>
    /// <param name="maxDelayS">Max delay</param>
    public static Tpl<IRxVal<bool>, Coroutine> intervalChecker(Fn<bool> check, float delayS = 1f, float multiplier = 2, float maxDelayS = 60) {
      // The value starts false and is set by the coroutine after each check; the caller gets a
      // read-only view plus the coroutine handle, since the loop never ends by itself.
      var rx = RxRef.a(false);
      var coroutine = ASync.StartCoroutine(intervalCheckerCoroutine(rx, check, delayS, multiplier, maxDelayS));
      return F.t(rx as IRxVal<bool>, coroutine);
    }

    static IEnumerator intervalCheckerCoroutine(IRxRef<bool> rx, Fn<bool> check, float delayS, float multiplier, float maxDelayS) {
      // After a successful check the next poll comes a fixed one second later, whatever the
      // backoff settings.
      var waitWhenHasAd = new WaitForSecondsRealtimeReusable(1f);

      var currentDelay = delayS;
      var currentIdx = 0;
      while (true) {
        // Counts iterations since the last success; it is the exponent of the next delay.
        currentIdx++;

        if (check()) {
          rx.value = true;
          // Resetting the counter makes the next delay delayS again, so backoff restarts once an
          // ad is seen: with the defaults, a success followed by failures waits 1 second, then 1,
          // 2, 4 seconds.
          currentIdx = 0;
          yield return waitWhenHasAd;
        }
        else {
          rx.value = false;
          yield return new WaitForSecondsRealtimeReusable(currentDelay);
        }
        // The delay is multiplied with each failure and capped at maxDelayS. With the defaults,
        // waits after failures run 1, 2, 4, 8, 16 ... up to 60 seconds.
        currentDelay = (float) Math.Min(delayS * Math.Pow(multiplier, currentIdx), maxDelayS);
      }
    }

    public static void registerBannerDConsole(DConsoleRegistrar r, string name, Fn<IStandardBanner> create) {
      IStandardBanner banner = null;
      // Each command reads the banner variable at the moment it runs, so the commands act on the
      // most recently created banner.
      var haveOptBanner = new HasObjFn<IStandardBanner>(() => F.opt(banner));
      r.register($"Create {name}", () => banner = create());
      r.register($"Load {name}", haveOptBanner, b => b.load());
      // One visibility command per value in DConsole.bools.
      foreach (var b in DConsole.bools) r.register(
        $"{name} visible={b}", haveOptBanner, ban => ban.setVisibility(b)
      );
      r.register($"Destroy {name}", haveOptBanner, b => {
        b.destroy();
        // Clearing the shared variable detaches the other commands from the destroyed banner.
        banner = null;
      });
    }

    public static void registerInterstitialDConsole(DConsoleRegistrar r, string name, Fn<IStandardInterstitial> create) {
      IStandardInterstitial interstitial = null;
      // Same closure pattern as the banner version; there is no destroy command, so Create just
      // replaces the held interstitial.
      var haveOptInterstitial = new HasObjFn<IStandardInterstitial>(() => F.opt(interstitial));
      r.register($"Create {name}", () => interstitial = create());
      r.register($"Load {name}", haveOptInterstitial, a => a.load());
      r.register($"{name} ready?", haveOptInterstitial, a => a.ready);
      r.register($"Show {name}", haveOptInterstitial, a => a.show());
    }

    public static BannerFns bannerFnsWithoutCheck(
      AdNetwork network, Action cache, Action show, Action hide, IObservable<CacheResult> cacheResult
    ) {
      // No availability check: show and hide run as given, and the waterfall calls cache whenever
      // it wants an ad.
      var showHide = new BannerShowHideFns(show, hide);
      return new BannerFns(waterfallFns(network, cache, showHide, cacheResult));
    }

    /// <summary>A banner of the maker's Java wrappers: shown and hidden through its visibility.</summary>
    public static BannerFns standardBannerFns(
      AdNetwork network, IStandardBanner banner, IObservable<CacheResult> cacheResult
    ) => bannerFnsWithoutCheck(
      network, banner.load, () => banner.setVisibility(true), () => banner.setVisibility(false), cacheResult
    );

    public static BannerFns bannerFns(
      AdNetwork network, Action cache, Fn<bool> check, Action show, Action hide, IObservable<CacheResult> cacheResult
    ) {
      var showHide = new BannerShowHideFns(
        show: () => {
          // Showing an unavailable banner only logs an error; nothing is shown.
          if (check()) show();
          else if (Log.isError) Log.error($"Called show banner for [{network}] but it was not available");           
        },
        hide: hide
      );
      // Passing check lets the waterfall skip cache when an ad is already loaded.
      return new BannerFns(waterfallFns(network, cache, showHide, cacheResult, check));
    }

    public static InterstitialFns standardInterstitialFns(
      AdNetwork network,
      IStandardInterstitial interstitial,
      IObservable<CacheResult> interstitialLoaded
    ) => interstitialFns(
      network: network, 
      cache: interstitial.load,
      show: interstitial.show,
      cacheResult: interstitialLoaded,
      check: () => interstitial.ready
    );

    public static IncentivizedFns standardIncentivizedFns(
      AdNetwork network,
      IStandardIncentivized incentivized,
      IObservable<CacheResult> incentivizedLoaded
    ) {
      return incentivizedFns(
        network: network,
        cache: incentivized.load,
        show: () => {
          // The future completes with the adWatched argument, which says whether the ad was fully
          // watched.
          return Future.a<bool>(p => {
            // Declared before assignment so the handler can remove itself.
            Action<bool> onRewardCompleted = null;
            onRewardCompleted = fullyWatched => {
              p.complete(fullyWatched);
              // Unsubscribing after the first event keeps this handler from reacting to the
              // adWatched of a later show.
              incentivized.adWatched -= onRewardCompleted;
            };
            // Subscribing before show catches an event raised while show is still running.
            incentivized.adWatched += onRewardCompleted;
            incentivized.show();
          });
        },
        cacheResult: incentivizedLoaded,
        check: () => incentivized.ready
      );
    }

    public static InterstitialFns interstitialFns(
      AdNetwork network, Action cache, Action show, IObservable<CacheResult> cacheResult, Fn<bool> check = null
    ) {
      // Without a check the raw show is used; with one, an unavailable interstitial is only
      // logged.
      var showInterstitial = check == null
        ? new ShowInterstitialFn(show)
        : new ShowInterstitialFn(() => {
          if (check()) show();
          else if (Log.isError) Log.error($"Called show interstitial for [{network}] but it was not available");
        });
      return new InterstitialFns(waterfallFns(network, cache, showInterstitial, cacheResult, check));
    }

    public static IncentivizedFns incentivizedFns(
      AdNetwork network, Action cache, Fn<Future<bool>> show, IObservable<CacheResult> cacheResult, Fn<bool> check = null
    ) {
      var showIncentivized = check == null
        ? new ShowIncentivizedFn(show)
        : new ShowIncentivizedFn(() => {
          if (check()) return show();
          else {
            if (Log.isError) Log.error($"Called show incentivized for [{network}] but it was not available");
            // Callers awaiting the future still get an answer: false, as if the ad was not fully
            // watched.
            return Future<bool>.successful(false);
          }
        });
      return new IncentivizedFns(waterfallFns(network, cache, showIncentivized, cacheResult, check));
    }

    private static AdWaterfallInit<A> waterfallFns<A>(
      AdNetwork network, Action cache, A show, IObservable<CacheResult> cacheResult, Fn<bool> check = null
    ) {
      // Turns each cache result into the status the waterfall consumes; only Ad carries the show
      // function.
      Fn<CacheResult, IAdStatus<A>> map = result => {
        switch (result) {
          case CacheResult.Ad: return AdStatus<A>.GotAd.a(show);
          case CacheResult.Fail: return AdStatus<A>.Failure.generalInstance;
          case CacheResult.NoFill: return AdStatus<A>.Failure.noFillInstance;
          case CacheResult.Expired: return AdStatus<A>.AdExpired.instance;
          // Reached only for a byte outside the four declared values.
          default: return F.matchErr<IAdStatus<A>>(nameof(CacheResult), result.ToString());
        }
      };
      // Local results are merged with the network's own stream below.
      var cacheResultLocal = new Subject<CacheResult>();
      return AdWaterfallInit.a<A>(
        network,
        () => {
          // If the check already reports an ad, an Ad result is pushed locally instead of loading
          // again; with no check, or when it returns false, cache() runs and the network's stream
          // reports the outcome.
          if (check != null && check()) cacheResultLocal.push(CacheResult.Ad);
          else cache();
        },
        cacheResult.join(cacheResultLocal).map(map)
      );
    }
  }
}
