/*
 * Identifies ad networks by a fixed numeric code and a lowercase config name, and wraps each
 * network's banner, interstitial, incentivized and offerwall callbacks so that an exception thrown
 * inside them is logged rather than propagated. Each *Fns class takes an AdWaterfallInit and
 * rebuilds it with a guarded fetch, mapping each got-ad payload to guarded show functions.
 * Providers expose these wrappers through IAdNetworkProvider as optional lazy values, along with
 * reactive signals that fold merges across networks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Concurrent;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// The numeric values are what serializedRW writes, so changing one changes what stored data
  /// reads back as. They are not in declaration order, and 12, 17, 26 and 27 are unused.
  /// </summary>
  public enum AdNetwork : ushort {
    AdBuddiz = 0,
    AdColony = 1,
    AdMob = 2,
    Appodeal = 24,
    UnityAds = 3,
    AppLovin = 4,
    Chartboost = 5,
    IAd = 6,
    InMobi = 7,
    Inneractive = 8,
    RevMob = 9,
    Vungle = 10,
    MoPub = 11,
    Supersonic = 13,
    Smaato = 14, SmaatoVideo = 33,
    Ogury = 19,
    SuperAwesome = 15, SuperAwesomeVideo = 16,
    InLocoMedia = 18,
    Kidoz = 20,

    AgeQuestion = 21, TestNetwork = 22, WildTangent = 23,

    Flymob = 25,

    // Same value as GreedyFox
    GreedyGame = 28,
    GreedyFox = GreedyGame,
    MobFox = 29,

    Ampiri = 30,

    Appnext = 31,

    Amazon = 32,

    MediaBrix = 34,

    Apps4Fun = 35,

    // Other spellings of the same networks, used by other callers.
    iAd = IAd, OGury = Ogury, Wildtangent = WildTangent, FlyMob = Flymob, AppNext = Appnext,
  }

  public static class AdNetwork_ {
    /// <summary>
    /// The cast itself accepts any ushort, so a code with no named member still becomes an
    /// AdNetwork value.
    /// </summary>
    public static readonly ISerializedRW<AdNetwork> serializedRW = 
      SerializedRW.mapTry(SerializedRW.uShort, u => (AdNetwork) u, an => (ushort) an);
    /// <summary>
    /// Reads a string and then looks it up through map's reverse direction. For example, "admob"
    /// gives AdNetwork.AdMob, and how an unknown name fails is decided by map.get.
    /// </summary>
    public static readonly Config.Parser<AdNetwork> cfgParser =
      Config.stringParser.flatMap((_, s) => map.get(s));

    /// <summary>
    /// Aliases share a value with their main name, so one entry covers both. Apps4Fun has no entry,
    /// so neither cfgParser nor name() covers it.
    /// </summary>
    public static readonly BiMap<AdNetwork, string> map = new BiMap<AdNetwork, string> {
      { AdNetwork.AdBuddiz, "adbuddiz" },
      { AdNetwork.AdColony, "adcolony" },
      { AdNetwork.AdMob, "admob" },
      { AdNetwork.Appodeal, "appodeal" },
      { AdNetwork.UnityAds, "unityads" },
      { AdNetwork.AppLovin, "applovin" },
      { AdNetwork.Chartboost, "chartboost" },
      { AdNetwork.IAd, "iad" },
      { AdNetwork.InMobi, "inmobi" },
      { AdNetwork.Inneractive, "inneractive" },
      { AdNetwork.RevMob, "revmob" },
      { AdNetwork.Vungle, "vungle" },
      { AdNetwork.MoPub, "mopub" },
      { AdNetwork.Supersonic, "supersonic" },
      { AdNetwork.Smaato, "smaato" },
      { AdNetwork.SmaatoVideo, "smaato-video" },
      { AdNetwork.Ogury, "ogury" },
      { AdNetwork.SuperAwesome, "superawesome" },
      { AdNetwork.SuperAwesomeVideo, "superawesome-video" },
      { AdNetwork.InLocoMedia, "inlocomedia" },
      { AdNetwork.Kidoz, "kidoz" },
      { AdNetwork.AgeQuestion, "age-question" }, 
      { AdNetwork.TestNetwork, "test-network" },
      { AdNetwork.WildTangent, "wildtangent" },
      { AdNetwork.Flymob, "flymob" },
      { AdNetwork.GreedyGame, "greedygame" },
      { AdNetwork.MobFox, "mobfox" },
      { AdNetwork.Ampiri, "ampiri" },
      { AdNetwork.Appnext, "appnext" },
      { AdNetwork.Amazon, "amazon" },
      { AdNetwork.MediaBrix, "mediabrix" },
    };

    /// <summary>
    /// Uses the forward lookup, so name() returns exactly the string cfgParser accepts. For
    /// example, AdNetwork.SmaatoVideo gives "smaato-video".
    /// </summary>
    public static readonly Str<AdNetwork> str = new Str.LambdaStr<AdNetwork>(n => map[n]);
    public static string name(this AdNetwork network) => str.asString(network);
  }

  /// <summary>
  /// The pair of actions delivered with a loaded banner; BannerFns replaces both with guarded
  /// versions.
  /// </summary>
  public struct BannerShowHideFns {
    public readonly Action show, hide;
    public BannerShowHideFns(Action show, Action hide) {
      this.show = show;
      this.hide = hide;
    }
  }

  public class BannerFns {
    /// <summary>
    /// Holds the rebuilt init rather than the constructor argument, and wrapFn reads the network
    /// for its log text from here. The fetch lambda in the constructor instead captures the
    /// parameter, which is the original init.
    /// </summary>
    public readonly AdWaterfallInit<BannerShowHideFns> init;

    public BannerFns(AdWaterfallInit<BannerShowHideFns> init) {
      // Keeps the same network, guards startFetch so a throwing SDK call is only logged, and maps
      // each got-ad status through wrapFns so that subscribers receive guarded show and hide
      // actions.
      this.init = new AdWaterfallInit<BannerShowHideFns>(
        init.network,
        () => {
          try { init.startFetch(); }
          catch (Exception e) { if (Log.isError) Log.error($"Error while fetching {init.network} banner", e); }
        },
        init.adStatusChanged.map(adStatus => adStatus.mapGotAd(wrapFns))
      );
    }

    BannerShowHideFns wrapFns(BannerShowHideFns fns) => new BannerShowHideFns(
      wrapFn(fns.show, "showing"), wrapFn(fns.hide, "hiding")
    );

    /// <summary>
    /// The type word fills the log message, so a failing hide on AdMob logs "Error while hiding
    /// AdMob banner".
    /// </summary>
    Action wrapFn(Action fn, string type) {
      return () => {
        try { fn(); }
        catch (Exception e) { if (Log.isError) Log.error($"Error while {type} {init.network} banner", e); }
      };
    }
  }

  public class InterstitialFns {
    public readonly AdWaterfallInit<ShowInterstitialFn> init;

    public InterstitialFns(AdWaterfallInit<ShowInterstitialFn> init) {
      // Same rebuild as BannerFns, but the got-ad payload is a single show function.
      this.init = new AdWaterfallInit<ShowInterstitialFn>(
        init.network,
        () => {
          try { init.startFetch(); }
          catch (Exception e) { 
            if (Log.isError) Log.error($"Error while fetching {init.network} interstitial", e); 
          }
        },
        init.adStatusChanged.map(adStatus => adStatus.mapGotAd(wrapFn))
      );
    }

    ShowInterstitialFn wrapFn(ShowInterstitialFn fn) => () => {
      try { fn(); }
      catch (Exception e) {
        if (Log.isError) Log.error($"Error while showing {init.network} interstitial", e);
      }
    };
  }

  public class IncentivizedFns {
    public readonly AdWaterfallInit<ShowIncentivizedFn> init;

    public IncentivizedFns(AdWaterfallInit<ShowIncentivizedFn> init) {
      this.init = new AdWaterfallInit<ShowIncentivizedFn>(
        init.network,
        () => {
          try { init.startFetch(); }
          catch (Exception e) {
            Log.error($"Error while fetching {init.network} incentivized", e);
          }
        },
        init.adStatusChanged.map(adStatus => adStatus.mapGotAd(wrapFn))
      );
    }

    /// <summary>
    /// If the wrapped function throws, the error is logged and a future already completed with
    /// false takes the place of its result, so callers still get a value to wait on.
    /// </summary>
    ShowIncentivizedFn wrapFn(ShowIncentivizedFn fn) => () => {
      try { return fn(); }
      catch (Exception e) {
        if (Log.isError) Log.error($"Error while showing {init.network} incentivized", e);
      }
      return Future<bool>.successful(false);
    };
  }

  public class SdkHandledOfferwallFns {
    public readonly AdNetwork network;
    public readonly Action enable, disable;

    public SdkHandledOfferwallFns(AdNetwork network, Action enable, Action disable) {
      this.network = network;
      // The parameters enable and disable hide the fields of the same name, so these lambdas call
      // the caller's actions rather than themselves.
      this.enable = () => {
        try { enable(); }
        catch (Exception e) { Log.error($"Error while enabling SDK handled offerwall {network}", e); }
      };
      this.disable = () => {
        try { disable(); }
        catch (Exception e) { Log.error($"Error while disabling SDK handled offerwall {network}", e); }
      };
    }

    public void setEnabled(bool enabled) {
      if (enabled) enable();
      else disable();
    }
  }

  public class GameHandledOfferwallFns {
    public readonly AdNetwork network;
    public readonly IRxVal<bool> isReady;
    public readonly Action show;

    public GameHandledOfferwallFns(AdNetwork network, IRxVal<bool> isReady, Action show) {
      this.network = network;
      this.isReady = isReady;
      // The parameter show hides the field, so the guard calls the caller's action. isReady is
      // stored as given.
      this.show = () => {
        try { show(); }
        catch (Exception e) { Log.error($"Error while showing game handled offerwall {network}", e); }
      };
    }
  }

  public struct AdNetworkSignals {
    public readonly IRxVal<bool> disableUiInput, disableGameSound;

    public AdNetworkSignals(IRxVal<bool> disableUiInput, IRxVal<bool> disableGameSound) {
      this.disableUiInput = disableUiInput;
      this.disableGameSound = disableGameSound;
    }

    public override string ToString() =>
      $"{nameof(AdNetworkSignals)}[" +
      $"{nameof(disableUiInput)}: {disableUiInput}, " +
      $"{nameof(disableGameSound)}: {disableGameSound}" +
      "]";

    /// <summary>
    /// Both flags start false. This one static instance is shared by every user of empty.
    /// </summary>
    public static readonly AdNetworkSignals empty = new AdNetworkSignals(
      RxRef.a(false), RxRef.a(false)
    );
  }

  public static class AdNetworkSignalsExts {
    /// <summary>
    /// Builds each merged flag with RxVal.anyOf over the matching flag of every element. The other
    /// argument to anyOf is passed as true, and its effect is decided by RxVal.
    /// </summary>
    public static AdNetworkSignals fold(this IList<AdNetworkSignals> signals) {
      var disableGameSound = RxVal.anyOf(signals.Select(s => s.disableGameSound), true);
      var disableUiInput = RxVal.anyOf(signals.Select(s => s.disableUiInput), true);
      return new AdNetworkSignals(disableUiInput, disableGameSound);
    }
  }

  public enum AdFormat {
    Banner, Interstitial, Incentivized
  }

  /// <summary>
  /// Each ad format is an Option, so a network can omit one, and it is wrapped in LazyVal so its
  /// wrapper is built on demand.
  /// </summary>
  public interface IAdNetworkProvider {
    AdNetwork network { get; }
    Option<LazyVal<BannerFns>> bannerFns { get; }
    Option<LazyVal<InterstitialFns>> interstitialFns { get; }
    Option<LazyVal<IncentivizedFns>> incentivizedFns { get; }
    Option<LazyVal<LorvarelOfferwall>> offerwall { get; }
    AdNetworkSignals signals { get; }
  }
}
