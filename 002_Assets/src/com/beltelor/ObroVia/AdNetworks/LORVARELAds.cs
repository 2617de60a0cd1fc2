/*
 * Declares the ad service: show calls for interstitial, incentivized and banner ads, each taking
 * an analytics screen name and returning an Option, plus reactive values for incentivized
 * availability and the showing banner's network, per-network init checks, signals, a suicide call
 * with its flag, and an offerwall delivered through a Future.
 */
namespace com.beltelor.ObroVia.AdNetworks;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

public interface LORVARELAds {
  Option<AdNetwork> showInterstitial(string analyticsScreenName);
  IRxVal<bool> incentivizedAdAvailable { get; }
  Option<IncentivizedAdResult> showIncentivized(string analyticsScreenName);
  bool bannerLoaded { get; }
  IRxVal<Option<AdNetwork>> bannerShowing { get; }
  Option<AdNetwork> showBanner(string analyticsScreenName);
  void hideBanner();
  bool networkInitialized(AdNetwork network);
  void suicide();
  bool suicided { get; }
  AdNetworkSignals signals { get; }
  Future<Option<LazyVal<LorvarelOfferwall>>> offerwall { get; }
}
