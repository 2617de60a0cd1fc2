/*
 * Builds ad network providers from every registered factory and records, per network, the lazily
 * created banner, interstitial and incentivized function sets each provider offers. It then builds
 * one waterfall controller per ad type that has a config section, passing each configured network
 * through unlazyfy. The constructor must run in this order: create the providers, run setup to
 * fill the dictionaries, then build the controllers, because the controllers look networks up in
 * those dictionaries. The offerwall is resolved separately as a future and can be withheld when
 * no-ads was purchased. The show methods take an ad from a controller, report the attempt to
 * analytics, run the ad, and mark it consumed later; interstitials are also limited by a cooldown
 * measured against Time.time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  public class LorvarelAdsImpl : LORVARELAds {
    /// <summary>
    /// Every network whose provider went through setup, even one that supplied no ad type;
    /// networkInitialized reads this set.
    /// </summary>
    private readonly HashSet<AdNetwork> initializedNetworks = new HashSet<AdNetwork>();
    /// <summary>
    /// Each controller exists only when the config has a section for that ad type; without it, the
    /// matching show methods return none.
    /// </summary>
    private readonly Option<AdWaterfallController<BannerShowHideFns>> banner;
    private readonly Option<AdWaterfallController<ShowIncentivizedFn>> incentivized;
    private readonly Option<AdWaterfallController<ShowInterstitialFn>> interstitial;

    // Provider functions dictionaries
    private readonly IDictionary<AdNetwork, LazyVal<BannerFns>>
      bannerFns = new Dictionary<AdNetwork, LazyVal<BannerFns>>();
    /// <summary>
    /// Keyed by network and filled by setup; a later provider for the same network overwrites the
    /// earlier entry.
    /// </summary>
    private readonly IDictionary<AdNetwork, LazyVal<InterstitialFns>>
      interstitialFns = new Dictionary<AdNetwork, LazyVal<InterstitialFns>>();
    private readonly IDictionary<AdNetwork, LazyVal<IncentivizedFns>>
      incentivizedFns = new Dictionary<AdNetwork, LazyVal<IncentivizedFns>>();

    public AdNetworkSignals signals { get; }
    public Future<Option<LazyVal<LorvarelOfferwall>>> offerwall { get; }
    public IRxVal<bool> incentivizedAdAvailable { get; }
    /// <summary>
    /// Set by suicide and never cleared; bannerLoaded, showBanner and showInterstitial check it.
    /// </summary>
    public bool suicided { get; private set; }

    /// <summary>
    /// Holds the banner now on screen so hideBanner can hide and consume it; bannerShowing maps it
    /// to its network.
    /// </summary>
    private readonly IRxRef<Option<AdWaterfallController<BannerShowHideFns>.Ad>> activeBanner =
      RxRef.a(F.none<AdWaterfallController<BannerShowHideFns>.Ad>());
    private readonly int cooldownBetweenInterstitials;
    private readonly CyteRo analytics;

    /// <summary>
    /// Whole seconds of Time.time when the last interstitial was shown, or the seeded start value
    /// from the constructor.
    /// </summary>
    private int lastInterstitial;
    public IRxVal<Option<AdNetwork>> bannerShowing { get; }

    // * Constructors
    public LorvarelAdsImpl(
      LORVARELConfig config, CyteRo analytics, ITLPIAB iab,
      Option<ITiming> timing
    ) {
      this.analytics = analytics;
      bannerShowing = activeBanner.map(opt => opt.map(ad => ad.network));

      var initDeps = new AdNetworkProvider.FactoryInitDependencies(config, analytics);
      // timing is optional, so each foreach runs only when a timer is given, and every openScope
      // is paired with a closeScope.
      foreach (var t in timing) t.openScope("provider create");
      var factories =
        AdNetworkProvider.factories
       .SelectMany(f => {
        foreach (var t in timing) t.openScope(f.adNetwork.ToString());
        // asEnum turns each factory's result into a sequence, so SelectMany lets one factory
        // contribute zero or more providers.
        var providers = f.create(initDeps).asEnum();
        foreach (var t in timing) t.closeScope();
        return providers;
      })
       .ToArray();
      foreach (var t in timing) t.closeScope();

      foreach (var t in timing) t.openScope("provider setup");
      foreach (var provider in factories) {
        foreach (var t in timing) t.openScope(provider.network.ToString());
        // Must finish before the controllers are built, since unlazyfy looks networks up in the
        // dictionaries filled here.
        setup(provider);
        foreach (var t in timing) t.closeScope();
      }
      foreach (var t in timing) t.closeScope();

      // Combines every provider's signals into one value with fold.
      signals = factories.Select(p => p.signals).ToList().fold();

      // * Initialize banner
      var bannerWFLog = Log.defaultLogger.withScope("banner WF");
      // collect drops networks that unlazyfy cannot find; those are logged as errors. The
      // waterfall keeps only networks whose provider supports banners.
      banner = config.banner.map(
        cfg => new AdWaterfallController<BannerShowHideFns>(
          cfg.waterfallConfig.networks.collect(n => unlazyfy(
            n, bannerFns, a => a.init, bannerWFLog
          )),
          cfg.waterfallConfig.controllerConfig,
          AdFetchReport_.create(analytics, AdType.Banner), bannerWFLog,
          null
        )
      );

      // * Initialize interstitial
      var interstitialWFLog = Log.defaultLogger.withScope("interstitial WF");
      interstitial = config.interstitials.map(
        cfg => new AdWaterfallController<ShowInterstitialFn>(
          cfg.waterfallConfig.networks.collect(n => unlazyfy(
            n, interstitialFns, a => a.init, interstitialWFLog
          )),
          cfg.waterfallConfig.controllerConfig,
          AdFetchReport_.create(analytics, AdType.Interstitial),
          interstitialWFLog,
          null
        )
      );

      // * Initialize incentivized
      var incentivizedWFLog = Log.defaultLogger.withScope("incentivized WF");
      incentivized = config.incentivized.map(
        cfg => new AdWaterfallController<ShowIncentivizedFn>(
          cfg.waterfallConfig.networks.collect(n => unlazyfy(
            n, incentivizedFns, a => a.init, incentivizedWFLog
          )),
          cfg.waterfallConfig.controllerConfig,
          AdFetchReport_.create(analytics, AdType.Incentivized),
          incentivizedWFLog,
          null
        )
      );
      // With no incentivized config, this stays at a cached false.
      incentivizedAdAvailable = incentivized
        .fold(RxVal.cached(false), a => a.hasAd);

      // * Initialize offerwall
      var offerwallProviders = factories.collect(
        p => p.offerwall.map(fns => F.t(p.network, fns))
      ).ToDictionary(t => t._1, t => t._2);
      // With disableForNoAds set, the future waits for the purchase check and yields none if
      // no-ads was bought; otherwise it completes at once. randomType then picks a type, and the
      // result is none if no type is picked or no provider serves it.
      offerwall =
        (config.offerwalls.disableForNoAds
          ? config.iapData.noAdsPurchasedF(iab).map(purchased =>
            (!purchased).opt(config)
          )
          : Future.successful(F.some(config))
        ).map(optCfg => optCfg.flatMap(cfg => {
          var offerwallsConfig = cfg.offerwalls;
          return offerwallsConfig.randomType.flatMap(type => {
            if (Log.isDebug)
              Log.rdebug($"Offerwall {type} selected.");
            var ow = offerwallProviders.get(type);
            if (ow.isEmpty)
              Log.error($"{type} offerwall selected from config, but it doesn't declare offerwall support!");
            return ow;
          });
        }));

      // Starts the clock so the first interstitial is allowed once Time.time reaches
      // firstInterstitialDelay: with cooldown 30 and delay 60, lastInterstitial is 30 and the next
      // possible time is 30+30 = 60.
      lastInterstitial = config.interstitials
                               .map(a => a.firstInterstitialDelay
                                         - a.cooldownBetweenInterstitials)
                               .getOrElse(() => int.MinValue);
      // Is 0 when interstitials are not configured, so lastInterstitial plus the cooldown stays
      // int.MinValue and cannot overflow.
      cooldownBetweenInterstitials =
        config.interstitials.map(a => a.cooldownBetweenInterstitials).getOrElse(() => 0);

      // Only subscribes to the console's show event; nothing is registered until the console
      // opens.
      registerToDConsole(factories);
    }

    /// <summary>
    /// Looks up the network and, when present, maps its lazy functions through extractor without
    /// forcing them, then wraps the result with the overload below. On a missing entry it logs an
    /// error and returns none.
    /// </summary>
    static Option<AdWaterfallInit<B>> unlazyfy<A, B>(
      AdNetwork network, IDictionary<AdNetwork, LazyVal<A>> dict,
      Fn<A, AdWaterfallInit<B>> extractor, ILog log
    ) {
      foreach (var initLazy in dict.get(network))
        return unlazyfy(network, initLazy.map(extractor), log).some();
      if (log.isError())
        log.error(
          $"{nameof(AdNetwork)}: [{network}] is not in the dictionary: [{dict.asString()}]"
        );
      return F.none<AdWaterfallInit<B>>();
    }

    /// <summary>
    /// Defers provider initialization until the waterfall first asks for a fetch. The returned
    /// status stream merges failures pushed locally with the provider's own adStatusChanged once
    /// the lazy value exists.
    /// </summary>
    public static AdWaterfallInit<A> unlazyfy<A>(
      AdNetwork network,
      LazyVal<AdWaterfallInit<A>> initLazy,
      ILog log
    ) {
      // Remembers a thrown initialization, so later fetches skip another attempt and report
      // failure straight away.
      var initFailed = RxRef.a(false);
      var failureEventSource = new Subject<IAdStatus<A>>();
      // Until the lazy value is initialized, nothing comes from the provider; afterwards the
      // stream switches to its adStatusChanged. A none result gives an empty stream.
      var initObservable =
        initLazy.asFuture().toRxVal()
         .flatMap(initOpt => initOpt.fold(
            Observable.empty<IAdStatus<A>>(),
            a => a.adStatusChanged
          ));
      Action fetchFailed = () =>
        failureEventSource.push(
          AdStatus<A>.Failure.generalInstance
        );
      return new AdWaterfallInit<A>(
        network,
        () => {
          // The first fetch request forces the lazy value through getM; exceptions are caught so
          // the waterfall is not broken by one network.
          if (!initFailed.value && !initLazy.initialized) {
            try {
              initLazy.getM();
            }
            catch (Exception ex) {
              if (log.isError())
                log.error(
                  $"Error while initializing {network} {typeof(AdWaterfallInit<A>)}",
                  ex
                );
              initFailed.value = true;
            }
          }
          // An initialization failure and a startFetch exception both end as the same general
          // Failure status, so the waterfall sees an ordinary failed fetch.
          if (initFailed.value) fetchFailed();
          else {
            try {
              initLazy.get.startFetch();
            }
            catch (Exception ex) {
              if (log.isError())
                log.error(
                  $"Error while starting fetch for {network} {typeof(AdWaterfallInit<A>)}",
                  ex
                );
              fetchFailed();
            }
          }
        },
        failureEventSource.join(initObservable)
      );
    }

    void registerToDConsole(IAdNetworkProvider[] providers) {
      // The handler runs on every console show, so registrations are rebuilt each time against the
      // current state.
      DConsole.instance.onShow += dc => {
        var r = new DConsoleRegistrar(dc, nameof(LORVARELAds));

        r.register("Available network factories", () =>
          AdNetworkProvider.factories
           .Select(f => {
              var types = EnumUtils.GetValues<AdType>()
               .Where(f.supports)
               .mkStringEnum();
              return $"{f.adNetwork} [supported={types}]";
            })
           .asString()
        );

        void registerProviders(string name, Func<IAdNetworkProvider, bool> predicate) =>
          r.register($"Show {name} providers", () =>
            providers.Where(predicate).Select(p => p.network).ToArray()
              .asString()
          );

        registerProviders("all", p => true);
        registerProviders("banner", p => p.bannerFns.isDefined);
        registerProviders("interstitial", p => p.interstitialFns.isDefined);
        registerProviders("incentivized view", p => p.incentivizedFns.isDefined);
        registerProviders("offerwall", p => p.offerwall.isDefined);

        // Game-handled offerwalls get ready and show entries; SDK-handled ones get enable and
        // disable entries.
        Act<LorvarelOfferwall, string> registerOfferwall = (ow, type) =>
          ow.fns.voidFold(gameHandled => {
            r.register($"[Game] {type} offerwall ready?",
              () => gameHandled.isReady.value);
            r.register($"[Game] {type} offerwall show", gameHandled.show);
          }, sdkHandled => {
            r.register($"[SDK] Enable {type} offerwall", sdkHandled.enable);
            r.register($"[SDK] Disable {type} offerwall", sdkHandled.disable);
          });

        r.register("[LORVARELAds] Suicided?", () => suicided);
        r.register("[LORVARELAds] Show banner", () => showBanner("DConsole"));
        r.register("[LORVARELAds] Hide banner", hideBanner);
        r.register("[LORVARELAds] Show interstitial",
          () => showInterstitial("DConsole")
        );
        r.register("[LORVARELAds] Force show interstitial",
          () => forceShowInterstitial("DConsole")
        );
        r.register("[LORVARELAds] Incentivized ad show", () => {
          var opt = showIncentivized("DConsole");
          foreach (var res in opt)
            res.videoWatched.onComplete(
              completed => Log.rdebug($"Show Incentivized {res.network} watched {completed}")
            );
          return opt;
        });

        // Offerwall DConsole regs
        offerwall.onSuccess(owOpt => {
          foreach (var ow in owOpt) registerOfferwall(ow.get, nameof(LORVARELAds));
        });

        // Also registers each provider's own offerwall, labelled with its network instead of the
        // class name.
        multipleRegisterDConsole(providers,
          p => p.offerwall.isDefined,
          p => registerOfferwall(p.offerwall.get.get, p.network.ToString())
        );

        foreach (var ctrl in banner)
          dcAdNetworkWaterfall(
            "Banner", r, ctrl, a => a.show(),
            F.some(F.t<string, Act<BannerShowHideFns>>("hide", a => a.hide()))
          );
        foreach (var ctrl in interstitial)
          dcAdNetworkWaterfall("Interstitial", r, ctrl, a => a());
        foreach (var ctrl in incentivized)
          dcAdNetworkWaterfall("Incentivized", r, ctrl, a => a());
      };
    }

    /// <summary>
    /// lastConsume is a local shared by the closures below, so each registration keeps its own
    /// retrieved ad between console actions.
    /// </summary>
    static void dcAdNetworkWaterfall<A>(
      string name,
      DConsoleRegistrar r,
      IAdWaterfallController<A> ctrl,
      Act<A> run,
      Option<Tpl<string, Act<A>>> run2 = default(Option<Tpl<string, Act<A>>>)
    ) {
      Option<AdWaterfallController<A>.Ad> lastConsume = F.none<AdWaterfallController<A>.Ad>();
      r.register($"{name} states", ctrl.debugState);
      r.register($"{name} adNetStates", () => ctrl.debugAdNetStates.asString());
      r.register($"{name} {nameof(lastConsume)}", () => lastConsume);
      r.register($"{name} has ad", () => ctrl.hasAd);
      // retrieveAd takes the ad out of the waterfall; pressing again replaces lastConsume without
      // consuming the previous ad.
      r.register($"{name} consume", () => lastConsume = ctrl.retrieveAd());
      r.register($"{name} run {nameof(lastConsume)}", () => {
        foreach (var ad in lastConsume) run(ad.value);
      });
      foreach (var t in run2)
        r.register($"{name} {t._1} {nameof(lastConsume)}",
          () => {
            foreach (var ad in lastConsume) t._2(ad.value);
          });
      r.register($"{name} consumed {nameof(lastConsume)}", () => {
        foreach (var ad in lastConsume) ad.consumed();
      });
    }

    static void multipleRegisterDConsole<A>(
      IEnumerable<A> items, Func<A, bool> predicate, Act<A> register
    ) {
      foreach (var item in items.Where(predicate)) register(item);
    }

    // * Public methods
    public bool networkInitialized(AdNetwork network) =>
      initializedNetworks.Contains(network);

    /// <summary>
    /// Hides the banner first; afterwards showBanner and showInterstitial return none and
    /// bannerLoaded is false.
    /// </summary>
    public void suicide() {
      if (Log.isDebug)
        Log.rdebug($"{nameof(LORVARELAds)} suicided");
      hideBanner();
      suicided = true;
    }


    // * Private stuff
    void setup(IAdNetworkProvider provider) {
      // Each Option runs at most once, so a provider can register any subset of the three ad
      // types.
      foreach (var fns in provider.bannerFns) {
        bannerFns[provider.network] = fns;
        if (Log.isDebug)
          Log.rdebug($"{provider.network} banners initialized.");
      }
      foreach (var fns in provider.interstitialFns) {
        interstitialFns[provider.network] = fns;
        if (Log.isDebug)
          Log.rdebug($"{provider.network} interstitials initialized.");
      }
      foreach (var fns in provider.incentivizedFns) {
        incentivizedFns[provider.network] = fns;
        if (Log.isDebug)
          Log.rdebug($"{provider.network} incentivized initialized.");
      }

      // Added even when the provider supplied no ad type.
      initializedNetworks.Add(provider.network);
    }

    public bool bannerLoaded =>
      !suicided &&
      banner.map(w => w.hasAd.value).getOrElse(false);

    /// <summary>
    /// Hiding first means at most one banner is active. The attempt is reported even when
    /// retrieveAd finds no ad, with no network.
    /// </summary>
    public Option<AdNetwork> showBanner(string analyticsScreenName) {
      hideBanner();
      if (suicided) return F.none<AdNetwork>();
      return banner.flatMap(ctrl =>
        ctrl.retrieveAd()
            .tap(opt => reportToAnalytics(AdFormat.Banner, analyticsScreenName, opt))
            .map(ad => {
               ad.value.show();
               activeBanner.value = ad.some();
               return ad.network;
             })
      );
    }

    public void hideBanner() {
      if (Log.isDebug)
        Log.rdebug($"{nameof(hideBanner)}: {nameof(activeBanner)}={activeBanner}");
      // Hides, consumes and then clears the banner, so a second call does nothing.
      foreach (var br in activeBanner.value) {
        br.value.hide();
        br.consumed();
        activeBanner.value = activeBanner.value.none;
      }
    }

    /// <summary>
    /// The ad's future gives whether the video was fully watched. After 60 seconds with no answer,
    /// the ad is consumed at once and an error is logged. On an answer, the view is reported and
    /// consumption waits 60 frames. The caller gets the network and the same future immediately.
    /// </summary>
    public Option<IncentivizedAdResult> showIncentivized(string analyticsScreenName) =>
      incentivized.flatMap(ctrl =>
        ctrl.retrieveAd()
            .tap(opt => reportToAnalytics(AdFormat.Incentivized, analyticsScreenName, opt))
            .map(ad => {
               var future = ad.value();
               var timeout = 60.seconds();
               future
                  .timeout(timeout)
                  .onComplete(
                     result => result.voidFold(_ => {
                       if (Log.isError)
                         Log.error($"Incentivized show timeout ({timeout}) for " +
                                   $"network {ad.network}");
                       ad.consumed();
                     }, fullView => {
                       analytics.report(new AE_LORVARELAds_IncentivizedView(
                         ad.network, fullView, analyticsScreenName
                       ));
                       sendConsumedSignal(ad);
                     })
                  );
               return new IncentivizedAdResult(ad.network, future);
             })
      );

    /// <summary>
    /// Example: with a cooldown of 30 and lastInterstitial 100, a Time.time of 120.7 truncates to
    /// 120, which is below 130, so this returns none; from 130 on it shows.
    /// </summary>
    public Option<AdNetwork> showInterstitial(string analyticsScreenName) {
      if (suicided) return F.none<AdNetwork>();

      var nextPossibleTime = lastInterstitial + cooldownBetweenInterstitials;
      var currentTime = (int) Time.time;
      if (currentTime < nextPossibleTime) {
        if (Log.isDebug)
          Log.rdebug(
            $"Last interstitial shown at {lastInterstitial}, " +
            $"now is {currentTime}, needed at least {nextPossibleTime}"
          );
        return F.none<AdNetwork>();
      }
      return forceShowInterstitial(analyticsScreenName);
    }

    /// <summary>
    /// Skips the suicided and cooldown checks; showInterstitial calls it after its own checks. The
    /// time is recorded before the ad runs.
    /// </summary>
    Option<AdNetwork> forceShowInterstitial(string analyticsScreenName) =>
      interstitial.flatMap(
        ctrl => ctrl.retrieveAd()
                    .tap(opt => reportToAnalytics(AdFormat.Interstitial, analyticsScreenName, opt))
                    .map(ad => {
                       lastInterstitial = (int) Time.time;
                       ad.value();
                       sendConsumedSignal(ad);
                       return ad.network;
                     })
      );

    /// <summary>
    /// Called for every attempt, so analytics also sees attempts where no ad was available, with
    /// the network as none.
    /// </summary>
    void reportToAnalytics<A>(
      AdFormat format, string analyticsScreenName,
      Option<A> adOpt
    ) where A : AdWaterfallController.Ad =>
      analytics.report(new AE_LORVARELAds_TryShowAd(
        format, analyticsScreenName, adOpt.map(a => a.network)
      ));

    /// <summary>
    /// Consumption is delayed by 60 frames instead of happening at once.
    /// </summary>
    static void sendConsumedSignal(AdWaterfallController.Ad ad) =>
      ASync.AfterXFrames(60, ad.consumed);
  }
}
