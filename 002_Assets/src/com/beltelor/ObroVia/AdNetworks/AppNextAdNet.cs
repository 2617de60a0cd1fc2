/*
 * Drives the AppNext interstitial and rewarded-video Java ads through Android bindings, and
 * registers them as an ad-network factory for Android. The factory's init step reads the AppNext
 * config and adds debug-console entries. Its ad builders create the ads, optionally attach
 * loggers, and turn the load and error callbacks into a CacheResult stream. AppNextAd builds the
 * Java ad object and hands it proxy listener objects whose callbacks raise C# events. It also
 * keeps a C#-side shouldBeLoaded flag that is updated on load, error, show and readiness checks.
 * The error listener maps the Java error-constant strings onto AppNextAdError values.
 */
using System;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Ads;
using com.beltelor.LORVARELLib.Android.Bindings;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using JetBrains.Annotations;
using UnityEngine;
using static com.beltelor.LORVARELLib.Data.DurationExts;
using static com.beltelor.ObroVia.AdNetworks.AdNetworkProviderHelpers;

namespace com.beltelor.ObroVia.AdNetworks {
  using com.beltelor.LORVARELLib.Reactive;
  class AppNextAdNet : AdNetworkProviderHelpers {
    public const AdNetwork NETWORK = AdNetwork.AppNext;

    /// <summary>
    /// Carries only the AppNext config from the init step to the interstitial and rewarded
    /// builders.
    /// </summary>
    struct FactoryData {
      public readonly AppNextCfg cfg;

      public FactoryData(AppNextCfg cfg) {
        this.cfg = cfg;
      }
    }

    public static readonly AdNetworkProvider.IFactory factory =
      new AdNetworkProvider.Factory<FactoryData>(
        NETWORK, new[] {RuntimePlatform.Android}, initData => {
          var config = initData.cfg.appNext;
          // The entries are registered on each console show, and each builds a fresh ad with
          // logging attached whatever adNetworkLogging is set to.
          DConsole.instance.onShow += dConsole => {
            var registrar = dConsole.registrarFor(NETWORK.ToString());
            registerInterstitialDConsole(registrar, "interstitial",
              () => {
                var iAd = new AppNextInterstitial(config.interstitialId);
                registerLogger("dconsole interstitial", iAd.listener);
                return iAd;
              });
            registerInterstitialDConsole(registrar, "video",
              () => {
                var iAd = new AppNextRewardedVideo(config.incentivizedId);
                registerLogger("dconsole video", iAd.listener);
                // Videos get two loggers: the listener overload for the five callbacks and the
                // IStandardIncentivized overload for adWatched.
                registerLogger("dconsole video", iAd);
                return iAd;
              });
          };
          return createData(new FactoryData(config));
        }, null, data => {
          var iAd = new AppNextInterstitial(data.cfg.interstitialId);
          var l = iAd.listener;
          // Logging is optional here, but reporting is always wired so that the cache-result
          // stream gets load outcomes.
          if (ObroVia.adNetworkLogging.value) registerLogger("interstitial", l);
          return standardInterstitialFns(
            NETWORK, iAd, registerReporting(l.loaded, l.error)
          );
        }, data => {
          var iAd = new AppNextRewardedVideo(data.cfg.incentivizedId);
          var l = iAd.listener;
          if (ObroVia.adNetworkLogging.value) registerLogger("rewardedVideo", l);
          return standardIncentivizedFns(
            NETWORK, iAd, registerReporting(l.loaded, l.error)
          );
        }, null
      );

    /// <summary>
    /// Maps a load to Success, a NO_ADS error to NoFill, and any other error to Fail. A string that
    /// was not recognised is a Left, so exists on its rightValue is false and it also becomes Fail.
    /// </summary>
    static IObservable<CacheResult> registerReporting(
      AppNextOnAdLoaded loaded, AppNextOnAdError error
    ) {
      var cacheResult = new Subject<CacheResult>();
      loaded.onAdLoaded += () => cacheResult.push(CacheResult.Success);
      error.onAdError += err => cacheResult.push(
        err.rightValue.exists(AppNextAdError.NO_ADS)
        ? CacheResult.NoFill
        : CacheResult.Fail
      );
      return cacheResult;
    }

    /// <summary>
    /// Each label is the name plus the event name, so "interstitial" with the loaded callback logs
    /// as "interstitial onAdLoaded".
    /// </summary>
    static void registerLogger(string name, AppNextCombinedListener listener) {
      listener.loaded.onAdLoaded += logger0(
        NETWORK, $"{name} {nameof(listener.loaded.onAdLoaded)}"
      );
      listener.clicked.onAdClicked += logger0(
        NETWORK, $"{name} {nameof(listener.clicked.onAdClicked)}"
      );
      listener.closed.adClosed += logger0(
        NETWORK, $"{name} {nameof(listener.closed.adClosed)}"
      );
      listener.error.onAdError += loggerAct<Either<string, AppNextAdError>>(
        NETWORK, $"{name} {nameof(listener.error.onAdError)}"
      );
      listener.opened.onAdOpened += logger0(
        NETWORK, $"{name} {nameof(listener.opened.onAdOpened)}"
      );
    }

    static void registerLogger(string name, IStandardIncentivized ad) {
      ad.adWatched += logger<bool>(
        NETWORK, $"{name} {nameof(ad.adWatched)}"
      );
    }
  }

  public abstract class AppNextAd : Binding, IStandardInterstitial {
    public readonly AppNextCombinedListener listener;

    /// <summary>
    /// Each listener is handed to the Java object here, so Java callbacks reach this listener's C#
    /// events for the life of the ad.
    /// </summary>
    protected AppNextAd(AndroidJavaObject java, string name) : base(java) {
      listener = new AppNextCombinedListener();
      setOnAdClickedCallback(listener.clicked);
      setOnAdClosedCallback(listener.closed);
      setOnAdErrorCallback(listener.error);
      setOnAdLoadedCallback(listener.loaded);
      setOnAdOpenedCallback(listener.opened);

      // The flag becomes true on a load callback or a true isAdLoaded answer, and becomes false on
      // any error or on show.
      listener.loaded.onAdLoaded += () => shouldBeLoaded = true;
      // Because this ad network is so annoying we do a bunch of "handholding" in here
      listener.error.onAdError += e => {
        shouldBeLoaded = false;
        var err = e.rightValue;
        // AD_NOT_READY is also logged as an error, besides clearing the flag like every other
        // error.
        if (err.exists(a => a == AppNextAdError.AD_NOT_READY)) {
          Log.error($"Appnext {name} error {nameof(AppNextAdError.AD_NOT_READY)}");
        }
      };
    }

    /// <summary>
    /// nameof sends the C# method name as the Java method name, so renaming any of these setters
    /// changes the Java call.
    /// </summary>
    void setOnAdClickedCallback(AppNextOnAdClicked listener) =>
      java.Call(nameof(setOnAdClickedCallback), listener);

    void setOnAdClosedCallback(AppNextOnAdClosed listener) =>
      java.Call(nameof(setOnAdClosedCallback), listener);

    void setOnAdErrorCallback(AppNextOnAdError listener) =>
      java.Call(nameof(setOnAdErrorCallback), listener);

    void setOnAdLoadedCallback(AppNextOnAdLoaded listener) =>
      java.Call(nameof(setOnAdLoadedCallback), listener);

    void setOnAdOpenedCallback(AppNextOnAdOpened listener) =>
      java.Call(nameof(setOnAdOpenedCallback), listener);

    public void load() => java.Call("loadAd");

    /// <summary>
    /// A true answer from Java also sets the flag, but a false answer leaves the flag unchanged.
    /// </summary>
    public virtual bool ready { get {
      var ready = java.Call<bool>("isAdLoaded");
      if (ready) shouldBeLoaded = true;
      return ready;
    } }

    public void show() {
      // The flag is cleared before showing, so an interstitial reports not ready until the next
      // load callback.
      shouldBeLoaded = false;
      java.Call("showAd");
    }
    public bool shouldBeLoaded;
  }

  public class AppNextInterstitial : AppNextAd {
    public AppNextInterstitial(string adId) : base(
      new AndroidJavaObject(
        "com.appnext.ads.interstitial.Interstitial", AndroidActivity.current.java, adId
      ), "interstitial"
    ) {
      // Every 300 seconds, a flag that says loaded while Java says not loaded triggers a reload.
      // base.ready queries Java, bypassing the override, and returning true keeps the timer
      // repeating.
      ASync.EveryXSeconds(5.minutes().seconds, () => {
        if (shouldBeLoaded && !base.ready) load();
        return true;
      });
    }

    /// <summary>
    /// The interstitial answers from the flag alone, without asking Java.
    /// </summary>
    public override bool ready => shouldBeLoaded;
  }

  public abstract class AppNextVideo : AppNextAd, IStandardIncentivized {
    protected AppNextVideo(AndroidJavaObject java, string name) : base(java, name) {
      var onVideoWatchedListener = new AppNextOnVideoEnded();
      // The shown code only raises adWatched with true, when the video-ended callback fires.
      onVideoWatchedListener.onVideoEnded += () => adWatched?.Invoke(true);
      setOnVideoEndedCallback(onVideoWatchedListener);
    }

    void setOnVideoEndedCallback(AppNextOnVideoEnded listener) =>
      java.Call(nameof(setOnVideoEndedCallback), listener);

    public event Action<bool> adWatched;
  }

  public class AppNextRewardedVideo : AppNextVideo {
    public AppNextRewardedVideo(string adId) : base(
      new AndroidJavaObject(
        "com.appnext.ads.fullscreen.RewardedVideo", AndroidActivity.current.java, adId
      ), "rewarded"
    ) { }
  }

  /// <summary>
  /// Groups one proxy per AppNext callback, created once per ad and shared by the ad and any
  /// loggers.
  /// </summary>
  public class AppNextCombinedListener {
    public readonly AppNextOnAdClicked clicked = new AppNextOnAdClicked();
    public readonly AppNextOnAdClosed closed = new AppNextOnAdClosed();
    public readonly AppNextOnAdError error = new AppNextOnAdError();
    public readonly AppNextOnAdLoaded loaded = new AppNextOnAdLoaded();
    public readonly AppNextOnAdOpened opened = new AppNextOnAdOpened();
  }

  // com.appnext.core.callbacks.OnAdClicked
  public class AppNextOnAdClicked : BaseAdListener {
    /// <summary>
    /// The base receives the Java interface name. The UsedImplicitly method below carries the
    /// callback's name and raises the C# event through invoke, a pattern shared by every listener
    /// class in this file.
    /// </summary>
    public AppNextOnAdClicked() : base("com.appnext.core.callbacks.OnAdClicked") { }
    public event Action onAdClicked;

    [UsedImplicitly]
    void adClicked() => invoke(() => onAdClicked);
  }

  // com.appnext.core.callbacks.OnAdClosed
  public class AppNextOnAdClosed : BaseAdListener {
    public AppNextOnAdClosed() : base("com.appnext.core.callbacks.OnAdClosed") { }
    public event Action adClosed;

    [UsedImplicitly]
    void onAdClosed() => invoke(() => adClosed);
  }

  // com.appnext.core.callbacks.OnAdError
  public class AppNextOnAdError : BaseAdListener {
    /// <summary>
    /// These hold the Java AppnextError constant values. The names must match the Java fields
    /// because nameof supplies the field names.
    /// </summary>
    static readonly string CONNECTION_ERROR;
    static readonly string SLOW_CONNECTION;
    static readonly string AD_NOT_READY;
    static readonly string NO_ADS;
    static readonly string INTERNAL_ERROR;
    static readonly string NO_MARKET;
    static readonly string TIMEOUT;

    /// <summary>
    /// Runs once, before the first use of this class, and the using block disposes the Java class
    /// handle after the constants are read.
    /// </summary>
    static AppNextOnAdError() {
      using (var cJava = new AndroidJavaClass("com.appnext.core.AppnextError")) {
        CONNECTION_ERROR = cJava.GetStatic<string>(nameof(CONNECTION_ERROR));
        SLOW_CONNECTION = cJava.GetStatic<string>(nameof(SLOW_CONNECTION));
        AD_NOT_READY = cJava.GetStatic<string>(nameof(AD_NOT_READY));
        NO_ADS = cJava.GetStatic<string>(nameof(NO_ADS));
        INTERNAL_ERROR = cJava.GetStatic<string>(nameof(INTERNAL_ERROR));
        NO_MARKET = cJava.GetStatic<string>(nameof(NO_MARKET));
        TIMEOUT = cJava.GetStatic<string>(nameof(TIMEOUT));
      }
    }

    public AppNextOnAdError() : base("com.appnext.core.callbacks.OnAdError") { }
    public event Act<Either<string, AppNextAdError>> onAdError;

    [UsedImplicitly]
    void adError(string errorStr) => invoke(() => onAdError, parse(errorStr));

    /// <summary>
    /// Compares the string against each constant in turn; a string that matches none of them
    /// becomes a Left holding the raw text.
    /// </summary>
    static Either<string, AppNextAdError> parse(string str) =>
      str == CONNECTION_ERROR
      ? Either<string, AppNextAdError>.Right(AppNextAdError.CONNECTION_ERROR)
      : str == SLOW_CONNECTION
      ? Either<string, AppNextAdError>.Right(AppNextAdError.SLOW_CONNECTION)
      : str == AD_NOT_READY
      ? Either<string, AppNextAdError>.Right(AppNextAdError.AD_NOT_READY)
      : str == NO_ADS
      ? Either<string, AppNextAdError>.Right(AppNextAdError.NO_ADS)
      : str == INTERNAL_ERROR
      ? Either<string, AppNextAdError>.Right(AppNextAdError.INTERNAL_ERROR)
      : str == NO_MARKET
      ? Either<string, AppNextAdError>.Right(AppNextAdError.NO_MARKET)
      : str == TIMEOUT
      ? Either<string, AppNextAdError>.Right(AppNextAdError.TIMEOUT)
      : str == AD_NOT_READY
      ? Either<string, AppNextAdError>.Right(AppNextAdError.AD_NOT_READY)
      : Either<string, AppNextAdError>.Left(str);
  }

  // com.appnext.core.callbacks.OnAdLoaded
  public class AppNextOnAdLoaded : BaseAdListener {
    public AppNextOnAdLoaded() : base("com.appnext.core.callbacks.OnAdLoaded") { }
    public event Action onAdLoaded;

    [UsedImplicitly]
    void adLoaded() => invoke(() => onAdLoaded);
  }

  // com.appnext.core.callbacks.OnAdOpened
  public class AppNextOnAdOpened : BaseAdListener {
    public AppNextOnAdOpened() : base("com.appnext.core.callbacks.OnAdOpened") { }
    public event Action onAdOpened;

    [UsedImplicitly]
    void adOpened() => invoke(() => onAdOpened);
  }

  // com.appnext.core.callbacks.OnVideoEnded
  public class AppNextOnVideoEnded : BaseAdListener {
    /// <summary>
    /// Used only by AppNextVideo, to turn the end of a video into adWatched.
    /// </summary>
    public AppNextOnVideoEnded() : base("com.appnext.core.callbacks.OnVideoEnded") { }
    public event Action onVideoEnded;

    [UsedImplicitly]
    void videoEnded() => invoke(() => onVideoEnded);
  }
}
