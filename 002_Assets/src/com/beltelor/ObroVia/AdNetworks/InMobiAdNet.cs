/*
 * Connects the InMobi Android SDK to the ad waterfall through a factory whose init step configures
 * and starts the SDK and returns one shared listener per ad kind, plus the config, as FactoryData.
 * The banner, interstitial and incentivized create functions each build an ad on its listener and
 * turn load events into CacheResult streams. The show-completion future for incentivized ads comes
 * from dismiss and reward events. InMobiAdListener turns Java callbacks into C# events.
 * InMobiBanner and InMobiInterstitial wrap Java objects made by static bridge methods, and
 * InMobiBridge wraps the SDK's static calls. When the debug console opens, commands are registered
 * that build separate test ads.
 */
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Android.Ads;
using System;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  class InMobiAdNet : AdNetworkProviderHelpers {
    public const AdNetwork NETWORK = AdNetwork.InMobi;

    /// <summary>
    /// Hooks a log call, tagged with the prefix, onto all ten listener events; only adLoadFailed
    /// also logs its status and message.
    /// </summary>
    static void setupDebugListeners(string prefix, InMobiAdListener listener) {
      listener.adLoadSucceeded += logger0(NETWORK, prefix + " adLoadSucceeded");
      listener.adDismissed += logger0(NETWORK, prefix + " adDismissed");
      listener.adDisplayed += logger0(NETWORK, prefix + " adDisplayed");
      listener.adInteraction += logger0(NETWORK, prefix + " adInteraction");
      listener.adLoadFailed += (status, message) => log(NETWORK, prefix + " adLoadFailed", status + ": " + message);
      listener.adRewardActionCompleted += logger0(NETWORK, prefix + " adRewardActionCompleted");
      listener.userLeftApplication += logger0(NETWORK, prefix + " userLeftApplication");
      listener.adReceived += logger0(NETWORK, prefix + " adReceived");
      listener.adDisplayFailed += logger0(NETWORK, prefix + " adDisplayFailed");
      listener.adWillDisplay += logger0(NETWORK, prefix + " adWillDisplay");
    }

    /// <summary>
    /// Carries what init returns into each create function. The listeners are shared, so handlers
    /// added in a create function stay attached for the listener's lifetime.
    /// </summary>
    struct FactoryData {
      public readonly InMobiAdListener bannerListener;
      public readonly InMobiAdListener interstitialListener;
      public readonly InMobiAdListener incentivizedListener;
      public readonly InMobiCfg cfg;

      public FactoryData(
        InMobiAdListener bannerListener, InMobiAdListener interstitialListener, InMobiAdListener incentivizedListener, 
        InMobiCfg cfg
      ) {
        this.bannerListener = bannerListener;
        this.interstitialListener = interstitialListener;
        this.incentivizedListener = incentivizedListener;
        this.cfg = cfg;
      }
    }
    
    /// <summary>
    /// Only NO_FILL counts as no fill; every other status counts as failure. For example,
    /// REQUEST_TIMED_OUT (4) gives CacheResult.Fail.
    /// </summary>
    static CacheResult statusToCacheResult(InMobiAdListener.StatusCode status) {
      return status == InMobiAdListener.StatusCode.NO_FILL ? CacheResult.NoFill : CacheResult.Fail;
    }

    /// <summary>
    /// Android only. The init step, then the banner, interstitial and incentivized builders, follow
    /// in that order; the last slot is given null.
    /// </summary>
    public static readonly AdNetworkProvider.IFactory factory = new AdNetworkProvider.Factory<FactoryData>(
      NETWORK,
      new[] {RuntimePlatform.Android},
      initData => {
        var cfg = initData.cfg.inMobi;
        // Log level and targeting are set before init; an empty ageGroup or gender list simply
        // sets nothing.
        if (Log.isDebug) InMobiBridge.setLogLevel(InMobiBridge.LogLevel.DEBUG);
        foreach (var ageGroup in cfg.ageGroup) InMobiBridge.setAgeGroup(ageGroup);
        foreach (var gender in cfg.gender) InMobiBridge.setGender(gender);
        
        // Listeners are created after init, one for the waterfall's ad of each kind; the console's
        // ads get their own, so their events reach no ad of the waterfall.
        InMobiBridge.init(cfg.accountId);
        var bannerListener = new InMobiAdListener();
        var interstitialListener = new InMobiAdListener();
        var incentivizedListener = new InMobiAdListener();
        if (ObroVia.adNetworkLogging.value) {
          setupDebugListeners("banner", bannerListener);
          setupDebugListeners("interstitial", interstitialListener);
          setupDebugListeners("incentivized", incentivizedListener);
        }

        // This handler runs on each console show and registers the InMobi commands anew.
        // isTopBanner and bannerSize are fresh locals for each show, read only when a test banner
        // is built, so pick them before creating one.
        DConsole.instance.onShow += dc => {
          var registrar = dc.registrarFor(NETWORK.ToString());
          registrar.register("SDK version", () => InMobiBridge.version);
          foreach (var level in new[] {
            InMobiBridge.LogLevel.NONE, InMobiBridge.LogLevel.ERROR, InMobiBridge.LogLevel.DEBUG}) {
            registrar.register($"log level={level}", () => InMobiBridge.setLogLevel(level));
          }
          foreach (var g in new [] {InMobiCfg.Gender.MALE, InMobiCfg.Gender.FEMALE}) {
            registrar.register($"gender={g}", () => InMobiBridge.setGender(g));
          }
          foreach (var ageGroup in new [] {
            InMobiCfg.AgeGroup.BELOW_18,
            InMobiCfg.AgeGroup.BETWEEN_18_AND_20, InMobiCfg.AgeGroup.BETWEEN_21_AND_24,
            InMobiCfg.AgeGroup.BETWEEN_25_AND_34, InMobiCfg.AgeGroup.BETWEEN_35_AND_54,
            InMobiCfg.AgeGroup.ABOVE_55
          }) {
            registrar.register($"age group={ageGroup}", () => InMobiBridge.setAgeGroup(ageGroup));
          }
          var isTopBanner = false;
          foreach (var b in DConsole.bools) {
            registrar.register($"top banner={b}", () => { isTopBanner = b; });
          }

          // Stays 320x50 until a size command is used.
          Size bannerSize = new Size(320, 50);
          foreach (var s in new[] { new Size(320, 50), new Size(300, 50), new Size(728, 90) })
            registrar.register($"size={s}", () => bannerSize = s);

          // Gives each test ad a new listener, with logging if enabled, so its events never push
          // to the waterfall's subjects.
          Fn<string, InMobiAdListener> listener = prefix => {
            var l = new InMobiAdListener();
            if (ObroVia.adNetworkLogging.value) setupDebugListeners(prefix, l);
            return l;
          };
          registerBannerDConsole(
            registrar, "banner", () => new InMobiBanner(
              cfg.bannerPlacementId, isTopBanner, bannerSize, cfg.bannerRefreshInterval, listener("banner")
            )
          );
          registerInterstitialDConsole(
            registrar, "interstitial", () => new InMobiInterstitial(cfg.interstitialPlacementId, listener("interstitial"))
          );
          registerInterstitialDConsole(
            registrar, "incentivized", () => new InMobiInterstitial(cfg.incentivizedPlacementId, listener("incentivized"))
          );
        };

        return createData(new FactoryData(bannerListener, interstitialListener, incentivizedListener, cfg));
      },
      new AdNetworkProvider.Factory<FactoryData>.CreateBannerFns((data, type) => {
        // Load results from the shared banner listener feed this subject, which the waterfall
        // reads as the banner's cache outcome.
        var subject = new Subject<CacheResult>();
        var isShowing = false;
        // While shown, the banner keeps refreshing on its interval. Without the isShowing check,
        // each refresh would push a new cache result mid-show.
        data.bannerListener.adReceived += () => {
          if (!isShowing) subject.push(CacheResult.Success);
        };
        data.bannerListener.adLoadFailed += (status, _) => {
          if (!isShowing) subject.push(statusToCacheResult(status));
        };
        // The waterfall banner is always bottom-placed at 320x50; only the console can choose top
        // or other sizes.
        var banner = new InMobiBanner(
          data.cfg.bannerPlacementId, false, new Size(320, 50), data.cfg.bannerRefreshInterval, data.bannerListener
        );
        // Visibility and isShowing go together, so events outside a showing reach the cache subject
        // again.
        return bannerFnsWithoutCheck(NETWORK, banner.load, () => {
          banner.setVisibility(true);
          isShowing = true;
        }, () => {
          banner.setVisibility(false);
          isShowing = false;
        }, subject);
      }),
      data => {
        var cacheResult = new Subject<CacheResult>();
        var interstitial = new InMobiInterstitial(data.cfg.interstitialPlacementId, data.interstitialListener);
        // Every load outcome on the interstitial listener becomes one push, so each load call
        // should produce one Success, NoFill or Fail.
        data.interstitialListener.adLoadFailed += (status, _) => { 
          cacheResult.push(statusToCacheResult(status)); 
        };
        data.interstitialListener.adLoadSucceeded += () => { cacheResult.push(CacheResult.Success); };
        return standardInterstitialFns(NETWORK, interstitial, cacheResult);
      },
      data => {
        var incentivized = new InMobiInterstitial(data.cfg.incentivizedPlacementId, data.incentivizedListener);
        var onAvailabilityChange = new Subject<CacheResult>();
        // Yields true if the reward action completes before dismissal and false if the ad is
        // dismissed first. tryComplete lets the first event decide, and a dismiss after the reward
        // does not change it.
        Fn<Future<bool>> incentivizedCompleted = () => Future<bool>.async((p, f) => {
          Action onCompleted = () => p.tryComplete(true);
          Action onDismiss = () => p.tryComplete(false);
          data.incentivizedListener.adDismissed += onDismiss;
          data.incentivizedListener.adRewardActionCompleted += onCompleted;
          // Handlers are detached once the future completes, so a later show never completes an
          // earlier, finished future, and handlers do not pile up on the listener.
          f.onComplete(_ => {
            data.incentivizedListener.adDismissed -= onDismiss;
            data.incentivizedListener.adRewardActionCompleted -= onCompleted;
          });
          // show is called only after both handlers are attached, so no event of this showing is
          // missed.
          incentivized.show();
        });
        // Load outcomes push availability changes, while the ready flag below gives the current
        // state on demand.
        data.incentivizedListener.adLoadSucceeded += () => {
          onAvailabilityChange.push(CacheResult.Success);
        };
        data.incentivizedListener.adLoadFailed += (status, _) => { 
          onAvailabilityChange.push(statusToCacheResult(status));
        };
        return incentivizedFns(
          NETWORK, () => incentivized.load(), incentivizedCompleted, onAvailabilityChange,
          () => incentivized.ready
        );
      },
      null
    );
  }

  /// <summary>
  /// Each private on* method is the target of a callback from the Java interface named in the base
  /// constructor, and it raises the event of the same name through invoke.
  /// </summary>
  public class InMobiAdListener : BaseAdListener {
    public event Action adRewardActionCompleted;
    void onAdRewardActionCompleted() {
      invoke(() => adRewardActionCompleted);
    }
    public event Action adDisplayed;
    void onAdDisplayed() {
      invoke(() => adDisplayed);
    }
    public event Action adDismissed;
    void onAdDismissed() {
      invoke(() => adDismissed);
    }
    public event Action adInteraction;
    void onAdInteraction() {
      invoke(() => adInteraction);
    }
    public event Action adLoadSucceeded;
    void onAdLoadSucceeded() {
      invoke(() => adLoadSucceeded);
    }

    public event Act<StatusCode, string> adLoadFailed;
    /// <summary>
    /// The raw int is cast to StatusCode unchecked. A code outside the enum keeps its number and is
    /// later treated as Fail.
    /// </summary>
    void onAdLoadFailed(int status, string statusMessage) {
      invoke(() => adLoadFailed, (StatusCode) status, statusMessage);
    }
    public event Action userLeftApplication;
    void onUserLeftApplication() {
      invoke(() => userLeftApplication);
    }
    public event Action adDisplayFailed;
    void onAdDisplayFailed() {
      invoke(() => adDisplayFailed);
    }
    public event Action adWillDisplay;
    void onAdWillDisplay() {
      invoke(() => adWillDisplay);
    }
    public event Action adReceived;
    void onAdReceived() {
      invoke(() => adReceived);
    }

    public InMobiAdListener() : base("com.lorvarel.inmobi.IUnityAdListener") {}

    /// <summary>
    /// The numbers must equal the ints the Java side passes to onAdLoadFailed; reordering them
    /// would mislabel statuses.
    /// </summary>
    public enum StatusCode {
      NETWORK_UNREACHABLE = 0,
      NO_FILL = 1,
      REQUEST_INVALID = 2,
      REQUEST_PENDING = 3,
      REQUEST_TIMED_OUT = 4,
      INTERNAL_ERROR = 5,
      SERVER_ERROR = 6,
      AD_ACTIVE = 7,
      EARLY_REFRESH_REQUEST = 8
    }
  }

  public class InMobiBanner : StandardBanner {
    /// <summary>
    /// Arguments go to the Java createBanner in this exact order, with size split into width and
    /// height. The returned Java object backs the StandardBanner.
    /// </summary>
    public InMobiBanner(
      long placementId, bool isTopBanner, Size size, int refreshInterval, InMobiAdListener listener
    ) : base(Droid.callStaticObjectMethod(
      InMobiBridge.klass, "createBanner", placementId, isTopBanner, 
      size.width, size.height, refreshInterval, listener
    )) {}
  }

  public class InMobiInterstitial : StandardInterstitial {
    /// <summary>
    /// Java createInterstitial builds the ad object for this placement, and the listener receives
    /// its callbacks.
    /// </summary>
    public InMobiInterstitial(long placementId, InMobiAdListener listener) : base(Droid.callStaticObjectMethod(
      InMobiBridge.klass, "createInterstitial", placementId, listener
    )) {}
  }

  public static class InMobiBridge {
    /// <summary>
    /// Loaded once, when InMobiBridge is first used; every bridge call goes through this one class
    /// handle.
    /// </summary>
    public static readonly AndroidJavaClass klass = new AndroidJavaClass("com.lorvarel.inmobi.UnityBridge");
    public static void init(string accountId) { klass.CallStatic("init", accountId); }
    /// <summary>
    /// Asks the Java side each time it is read; nothing is cached.
    /// </summary>
    public static string version { get { return klass.CallStatic<string>("getVersion"); } }

    /// <summary>
    /// Sent to Java as their ints, 0 to 2, so the values must match what setLogLevel expects there.
    /// </summary>
    public enum LogLevel {
      NONE = 0, ERROR = 1, DEBUG = 2
    }

    public static void setLogLevel(LogLevel level) {
      klass.CallStatic("setLogLevel", (int) level);
    }

    /// <summary>
    /// The enum's int value is what reaches Java, so the config enum's numbering must match the
    /// Java side.
    /// </summary>
    public static void setAgeGroup(InMobiCfg.AgeGroup ageGroup) {
      klass.CallStatic("setAgeGroup", (int) ageGroup);
    }

    /// <summary>
    /// Like the age group, gender crosses to Java as its int value.
    /// </summary>
    public static void setGender(InMobiCfg.Gender gender) {
      klass.CallStatic("setGender", (int) gender);
    }
  }
}
