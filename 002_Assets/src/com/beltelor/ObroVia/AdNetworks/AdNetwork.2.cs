namespace com.beltelor.ObroVia.AdNetworks;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

/// <summary>
/// Three formats; AdType adds Offerwall, so the two enums do not map one to one.
/// </summary>
public enum AdFormat {
  Banner, Interstitial, Incentivized
}

/// <summary>
/// Stored as a byte; values follow member order.
/// </summary>
public enum AdType : byte {
  Banner, Interstitial, Incentivized, Offerwall
}

/// <summary>
/// Values are explicit and have gaps (12, 17, 26, 27), so numbers stay fixed when members move.
/// </summary>
public enum AdNetwork : ushort {
  AdBuddiz = 0,
  AdColony = 1,
  AdMob = 2,
  UnityAds = 3,
  AppLovin = 4,
  Chartboost = 5,
  iAd = 6,
  InMobi = 7,
  Inneractive = 8,
  RevMob = 9,
  Vungle = 10,
  MoPub = 11,
  Supersonic = 13,
  Smaato = 14,
  SuperAwesome = 15,
  SuperAwesomeVideo = 16,
  InLocoMedia = 18,
  OGury = 19,
  Kidoz = 20,
  AgeQuestion = 21,
  TestNetwork = 22,
  Wildtangent = 23,
  Appodeal = 24,
  FlyMob = 25,
  GreedyGame = 28,
  MobFox = 29,
  Ampiri = 30,
  AppNext = 31,
  Amazon = 32,
  SmaatoVideo = 33,
  MediaBrix = 34
}

/// <summary>
/// Each format is optional and lazy; None means the network lacks it.
/// </summary>
public interface IAdNetworkProvider {
  AdNetwork network { get; }
  Option<LazyVal<BannerFns>> bannerFns { get; }
  Option<LazyVal<InterstitialFns>> interstitialFns { get; }
  Option<LazyVal<IncentivizedFns>> incentivizedFns { get; }
  Option<LazyVal<LorvarelOfferwall>> offerwall { get; }
  AdNetworkSignals signals { get; }
}
