using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using UnityEngine;
using Xunit;

public class AdsTests {
  class Reporter : CyteRo {
    public readonly List<IAnalyticsEvent> events = new List<IAnalyticsEvent>();
    public void report(IAnalyticsEvent data, bool skipWhitelist = false, System.Action onCrunchySuccess = null) => events.Add(data);
  }

  readonly Reporter analytics = new Reporter();

  public AdsTests() { EngineHost.reset(); }

  static AdWaterfallConfig wf(params AdNetwork[] networks) => new AdWaterfallConfig(
    new AdWaterfallControllerConfig(5.seconds(), 30.seconds()), ImmutableList.Create(networks)
  );

  LorvarelAdsImpl ads(AdWaterfallConfig interstitials, AdWaterfallConfig incentivized, string appLovinKey = "key") =>
    new LorvarelAdsImpl(new LORVARELConfig(
      F.none<BannerCfg>(), F.some(new InterstitialsCfg(0, 0, 0, interstitials)), F.some(new IncentivizedCfg(incentivized)),
      new OfferwallsCfg(ImmutableList<OfferwallsCfg.OfferwallEntry>.Empty, false), new IAPData("no_ads"),
      new AdBuddizCfg("key"), default, new AmazonCfg("key", AmazonAdSize.SIZE_AUTO), new AppLovinCfg(appLovinKey),
      null, default, default, default, default, default, default, default, null, default,
      new SupersonicCfg("key", "incentivized", "video")
    ), analytics, null, F.none<ITiming>());

  [Fact]
  public void rewardedVideoPaysOutAndIsReported() {
    var impl = ads(wf(), wf(AdNetwork.Supersonic));
    EngineHost.frames(3);
    Assert.True(impl.incentivizedAdAvailable.value);
    var result = impl.showIncentivized("LevelEnd").get;
    Assert.Equal(AdNetwork.Supersonic, result.network);
    EngineHost.frames(3);
    Assert.Equal(F.some(true), result.videoWatched.value);
    var view = analytics.events.OfType<AE_LORVARELAds_IncentivizedView>().Single();
    Assert.True(view.fullView);
    Assert.Equal("LevelEnd", view.screen);
  }

  [Fact]
  public void javaNetworkInWaterfallLoadsAndShows() {
    var impl = ads(wf(AdNetwork.Amazon), wf());
    EngineHost.frames(3);
    Assert.Equal(F.some(AdNetwork.Amazon), impl.showInterstitial("Menu"));
    Assert.Equal(F.some(AdNetwork.Amazon), analytics.events.OfType<AE_LORVARELAds_TryShowAd>().Single().network);
    Assert.Equal(F.none<AdNetwork>(), impl.showInterstitial("Menu"));
  }

  [Fact]
  public void failingNetworkGivesWayToNextOne() {
    var impl = ads(wf(AdNetwork.AppLovin, AdNetwork.Amazon), wf(), appLovinKey: "");
    EngineHost.frames(4);
    var fetches = analytics.events.OfType<AE_LORVARELAds_AdFetch>().Select(e => (e.network, e.kind)).ToArray();
    Assert.Contains((AdNetwork.AppLovin, AdFetchReportState.Fail), fetches);
    Assert.Equal(F.some(AdNetwork.Amazon), impl.showInterstitial("Menu"));
  }

  [Fact]
  public void firstInterstitialWaitsForItsDelay() {
    var impl = new LorvarelAdsImpl(new LORVARELConfig(
      F.none<BannerCfg>(), F.some(new InterstitialsCfg(0, 60, 30, wf(AdNetwork.Amazon))), F.none<IncentivizedCfg>(),
      new OfferwallsCfg(ImmutableList<OfferwallsCfg.OfferwallEntry>.Empty, false), new IAPData("no_ads"),
      default, default, new AmazonCfg("key", AmazonAdSize.SIZE_AUTO), default, null, default, default, default, default,
      default, default, default, null, default, default
    ), analytics, null, F.none<ITiming>());
    EngineHost.frames(3);
    Assert.Equal(F.none<AdNetwork>(), impl.showInterstitial("Menu"));
    EngineHost.frames(60 * 60);
    Assert.Equal(F.some(AdNetwork.Amazon), impl.showInterstitial("Menu"));
  }
}
