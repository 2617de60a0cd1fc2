/*
 * Lists the known ad networks and turns each into a provider on a supported platform. A Factory
 * holds a network's platform list, an initializer, and optional builders for banner, interstitial,
 * rewarded and offerwall functions. create checks the running platform, runs the initializer to
 * get the network's data and signals, and wraps each present builder in a lazy value that gets
 * that data, so an ad type's functions are built only when read. supports reports which builders
 * were given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>The ad networks the game knows, each turning its SDK into waterfall functions.</summary>
  public static class AdNetworkProvider {
    public interface IFactory {
      AdNetwork adNetwork { get; }
      bool supports(AdType type);
      /// <summary>None on a platform the network does not support.</summary>
      Option<IAdNetworkProvider> create(FactoryInitDependencies deps);
    }

    public class FactoryInitDependencies {
      public readonly LORVARELConfig cfg;
      public readonly CyteRo analytics;

      public FactoryInitDependencies(LORVARELConfig config, CyteRo analytics) {
        cfg = config;
        this.analytics = analytics;
      }
    }

    /// <summary>
    /// Builds a new array on each read, one factory per known network.
    /// </summary>
    public static IEnumerable<IFactory> factories => new[] {
      AdBuddizAdNet.factory, AdMobAdNet.factory, AmazonAdNet.factory, AppLovinAdNet.factory, AppNextAdNet.factory,
      FlyMobAdNet.factory, InMobiAdNet.factory, InneractiveAdNet.factory, MediaBrixAdNet.factory, MobFoxAdNet.factory,
      MoPubAdNet.factory, RevMobAdNet.factory, SmaatoAdNet.Factory, SmaatoVideoAdNet.factory, SuperAwesomeAdNet.factory,
      SuperAwesomeVideoAdNet.factory, SupersonicAdNet.factory, TestAdNet.factory
    };

    /// <summary>
    /// Data is whatever the network's initializer produces; every ad-type builder of this factory
    /// receives it.
    /// </summary>
    public class Factory<Data> : IFactory {
      /// <summary>
      /// Unlike the other builders, a banner builder also takes the banner place, which create
      /// reads from config.
      /// </summary>
      public delegate BannerFns CreateBannerFns(Data data, BannerCfg.Type type);

      public class InitializerResult {
        public readonly Data data;
        public readonly AdNetworkSignals signals;

        public InitializerResult(Data data, AdNetworkSignals signals) {
          this.data = data;
          this.signals = signals;
        }
      }

      public AdNetwork adNetwork { get; }
      readonly RuntimePlatform[] supportedPlatforms;
      readonly Fn<FactoryInitDependencies, InitializerResult> initializer;
      readonly CreateBannerFns createBannerFns;
      readonly Fn<Data, InterstitialFns> createInterstitialFns;
      readonly Fn<Data, IncentivizedFns> createIncentivizedFns;
      readonly Fn<Data, LorvarelOfferwall> createOfferwall;

      /// <summary>
      /// A builder left null means the network offers no ad of that type; both supports and create
      /// key off that null.
      /// </summary>
      public Factory(
        AdNetwork network, RuntimePlatform[] supportedPlatforms,
        Fn<FactoryInitDependencies, InitializerResult> initializer,
        CreateBannerFns createBannerFns = null,
        Fn<Data, InterstitialFns> createInterstitialFns = null,
        Fn<Data, IncentivizedFns> createIncentivizedFns = null,
        Fn<Data, LorvarelOfferwall> createOfferwall = null
      ) {
        adNetwork = network;
        this.supportedPlatforms = supportedPlatforms;
        this.initializer = initializer;
        this.createBannerFns = createBannerFns;
        this.createInterstitialFns = createInterstitialFns;
        this.createIncentivizedFns = createIncentivizedFns;
        this.createOfferwall = createOfferwall;
      }

      public bool supports(AdType type) {
        switch (type) {
          case AdType.Banner: return createBannerFns != null;
          case AdType.Interstitial: return createInterstitialFns != null;
          case AdType.Incentivized: return createIncentivizedFns != null;
          case AdType.Offerwall: return createOfferwall != null;
          // An AdType value outside the four cases goes to F.matchErr.
          default: return F.matchErr<bool>(nameof(AdType), type.ToString());
        }
      }

      public Option<IAdNetworkProvider> create(FactoryInitDependencies deps) {
        // On an unsupported platform None is returned before the initializer runs.
        if (!supportedPlatforms.Contains(Application.platform)) {
          if (Log.isDebug) Log.rdebug($"{adNetwork} does not support {Application.platform}");
          return F.none<IAdNetworkProvider>();
        }
        // The initializer runs once per create call, eagerly, even if no ad type is later read;
        // only the builders are deferred.
        var result = initializer(deps);
        var data = result.data;
        // A banner is made for the banner place that the config sets.
        return F.some<IAdNetworkProvider>(new Provider(
          adNetwork, result.signals,
          lazyOpt(createBannerFns == null ? null : deps.cfg.banner.fold(
            (Fn<Data, BannerFns>) null, b => d => createBannerFns(d, b.type)
          ), data),
          lazyOpt(createInterstitialFns, data), lazyOpt(createIncentivizedFns, data),
          lazyOpt(createOfferwall, data)
        ));
      }

      /// <summary>
      /// A null builder becomes None; otherwise Some of a lazy value that defers calling the
      /// builder with data until it is read. For banners create passes null both when the network
      /// has no banner builder and when the config has no banner, so either way the provider's
      /// bannerFns is None.
      /// </summary>
      static Option<LazyVal<A>> lazyOpt<A>(Fn<Data, A> create, Data data) =>
        create == null ? F.none<LazyVal<A>>() : F.some(F.lazy(() => create(data)));
    }

    /// <summary>
    /// Holds what create computed; an ad type's Option is None when the network lacks that builder
    /// or, for banners, when no banner is configured.
    /// </summary>
    class Provider : IAdNetworkProvider {
      public AdNetwork network { get; }
      public AdNetworkSignals signals { get; }
      public Option<LazyVal<BannerFns>> bannerFns { get; }
      public Option<LazyVal<InterstitialFns>> interstitialFns { get; }
      public Option<LazyVal<IncentivizedFns>> incentivizedFns { get; }
      public Option<LazyVal<LorvarelOfferwall>> offerwall { get; }

      public Provider(
        AdNetwork network, AdNetworkSignals signals, Option<LazyVal<BannerFns>> bannerFns,
        Option<LazyVal<InterstitialFns>> interstitialFns, Option<LazyVal<IncentivizedFns>> incentivizedFns,
        Option<LazyVal<LorvarelOfferwall>> offerwall
      ) {
        this.network = network;
        this.signals = signals;
        this.bannerFns = bannerFns;
        this.interstitialFns = interstitialFns;
        this.incentivizedFns = incentivizedFns;
        this.offerwall = offerwall;
      }
    }
  }
}
