using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Utilities;
using Assets.Code.Ads.GreedyGame;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using UnityEngine;
using UnityEngine.EventSystems;
using GreedyGame.Runtime;
using Xunit;

public class AdsTests {

  /// <summary>
  /// xUnit makes a new instance for each test, so every test gets its own recorder; the ads built
  /// by ads and adsOf report into it, and tests filter its events by type.
  /// </summary>
  readonly RecordingAnalytics analytics = new RecordingAnalytics();

  /// <summary>
  /// Runs before each test; the looping tests call reset again for every case, because each case
  /// builds a fresh ads instance.
  /// </summary>
  public AdsTests() { EngineHost.reset(); }

  // Its console entries list the configured banners, so they can't be left default.
  static readonly SuperAwesomeCfg noSuperAwesome = new SuperAwesomeCfg(
    default, default, ImmutableArray<System.Tpl<SuperAwesomeHelpers.AdId, SuperAwesomeHelpers.BannerSize>>.Empty, false, default
  );

  /// <summary>
  /// Lists the networks in the order given; wf() with no arguments gives an empty waterfall, which
  /// leaves that ad kind without any network.
  /// </summary>
  static AdWaterfallConfig wf(params AdNetwork[] networks) => new AdWaterfallConfig(
    new AdWaterfallControllerConfig(5.seconds(), 30.seconds()), ImmutableList.Create(networks)
  );

  /// <summary>
  /// The interstitial config's three numbers are all zero here, whereas
  /// firstInterstitialWaitsForItsDelay passes 0, 60, 30 and sees its first interstitial refused.
  /// Empty keys are what make a network's fetch fail in failingNetworkGivesWayToNextOne.
  /// </summary>
  LorvarelAdsImpl ads(
    AdWaterfallConfig interstitials, AdWaterfallConfig incentivized, string appLovinKey = "key", string supersonicKey = "key",
    Option<BannerCfg> banner = default, SmaatoCfg smaato = null, InMobiCfg inMobi = default, InneractiveCfg inneractive = default,
    MobFoxCfg mobFox = default
  ) =>
    new LorvarelAdsImpl(new LORVARELConfig(
      banner, F.some(new InterstitialsCfg(0, 0, 0, interstitials)), F.some(new IncentivizedCfg(incentivized)),
      new OfferwallsCfg(ImmutableList<OfferwallsCfg.OfferwallEntry>.Empty, false), new IAPData("no_ads"),
      new AdBuddizCfg("key"), default, new AmazonCfg("key", AmazonAdSize.SIZE_AUTO), new AppLovinCfg(appLovinKey),
      null, default, inMobi, inneractive, default, mobFox, default, default, smaato, noSuperAwesome,
      new SupersonicCfg(supersonicKey, "incentivized", "video")
    ), analytics, null, F.none<ITiming>());

  [Fact]
  public void rewardedVideoPaysOutAndIsReported() {
    var impl = ads(wf(), wf(AdNetwork.Supersonic));
    EngineHost.frames(3);
    // Three frames are enough for the only incentivized network to load.
    Assert.True(impl.incentivizedAdAvailable.value);
    var result = impl.showIncentivized("LevelEnd").get;
    Assert.Equal(AdNetwork.Supersonic, result.network);
    // The payout arrives only after further frames, so videoWatched is read after these three
    // more.
    EngineHost.frames(3);
    Assert.Equal(F.some(true), result.videoWatched.value);
    // A fetch state switch the waterfall doesn't allow would be reported with IllegalStateSwitch,
    // so none may appear.
    Assert.DoesNotContain(analytics.events.OfType<AE_LORVARELAds_AdFetch>(), e => e.kind == AdFetchReportState.IllegalStateSwitch);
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
    // No frames pass between the two calls, so the ad the first call used hasn't been replaced yet
    // and the second call gets none.
    Assert.Equal(F.none<AdNetwork>(), impl.showInterstitial("Menu"));
  }

  [Fact]
  public void failingNetworkGivesWayToNextOne() {
    // The empty keys fail the first interstitial network and the only incentivized one, so four
    // frames later Amazon must serve interstitials and no rewarded video is available.
    var impl = ads(wf(AdNetwork.AppLovin, AdNetwork.Amazon), wf(AdNetwork.Supersonic), appLovinKey: "", supersonicKey: "");
    EngineHost.frames(4);
    var fetches = analytics.events.OfType<AE_LORVARELAds_AdFetch>().Select(e => (e.network, e.kind)).ToArray();
    Assert.Contains((AdNetwork.AppLovin, AdFetchReportState.Fail), fetches);
    Assert.Contains((AdNetwork.Supersonic, AdFetchReportState.Fail), fetches);
    Assert.Equal(F.some(AdNetwork.Amazon), impl.showInterstitial("Menu"));
    Assert.False(impl.incentivizedAdAvailable.value);
  }

  [Fact]
  public void adsLoadedFromTheConsoleAreNotTheWaterfalls() {
    // Each pair is a network and the ad kind whose console commands are run; the same names form
    // the command labels below, such as "Load interstitial".
    foreach (var (network, ad) in new[] {
      (AdNetwork.Amazon, "banner"), (AdNetwork.Amazon, "interstitial"), (AdNetwork.Smaato, "interstitial"),
      (AdNetwork.InMobi, "interstitial"), (AdNetwork.Inneractive, "interstitial"), (AdNetwork.MobFox, "banner")
    }) {
      EngineHost.reset();
      var banner = ad == "banner";
      // Every network config is passed in every case, so whichever network the case names can be
      // created; banner cases also get a bottom banner waterfall of that network.
      var impl = ads(
        wf(network), wf(), banner: banner ? F.some(new BannerCfg(BannerCfg.Type.Bottom, wf(network))) : F.none<BannerCfg>(),
        smaato: new SmaatoCfg(1, 1, 1, F.none<string>(), F.none<string>(), false, 0, false, 1), mobFox: new MobFoxCfg("p", new Size(320, 50)),
        inMobi: new InMobiCfg("a", 1, 2, 3, 30, new Size(320, 50), new Size(320, 50), F.none<InMobiCfg.AgeGroup>(), F.none<InMobiCfg.Gender>()),
        inneractive: new InneractiveCfg("b", "i", 30, F.none<int>(), F.none<InneractiveCfg.Gender>(), F.none<string>(), false, default)
      );
      System.Func<Option<AdNetwork>> show = () => banner ? impl.showBanner("Menu") : impl.showInterstitial("Menu");
      EngineHost.frames(3);
      Assert.Equal(F.some(network), show());
      impl.hideBanner();
      EngineHost.frames(3);
      // The waterfall fetches again only after its reset period, so a console ad's load must not count as its ad.
      DConsole.instance.show();
      // MobFox's banner loads as it is created, so its console has no Load.
      foreach (var command in network == AdNetwork.MobFox ? new[] { "Create" } : new[] { "Create", "Load" })
        DConsole.instance.commands.Last(c => c.group == network.ToString() && c.name == $"{command} {ad}").run();
      EngineHost.frames(3);
      Assert.Equal(F.none<AdNetwork>(), show());
    }
  }

  [Fact]
  public void firstInterstitialWaitsForItsDelay() {
    // Only the Amazon config is given, because the single waterfall here is Amazon's; there are no
    // banners and no incentivized ads.
    var impl = new LorvarelAdsImpl(new LORVARELConfig(
      F.none<BannerCfg>(), F.some(new InterstitialsCfg(0, 60, 30, wf(AdNetwork.Amazon))), F.none<IncentivizedCfg>(),
      new OfferwallsCfg(ImmutableList<OfferwallsCfg.OfferwallEntry>.Empty, false), new IAPData("no_ads"),
      default, default, new AmazonCfg("key", AmazonAdSize.SIZE_AUTO), default, null, default, default, default, default,
      default, default, default, null, noSuperAwesome, default
    ), analytics, null, F.none<ITiming>());
    EngineHost.frames(3);
    Assert.Equal(F.none<AdNetwork>(), impl.showInterstitial("Menu"));
    // 3600 frames later the same call succeeds, so only the elapsed time held the first
    // interstitial back.
    EngineHost.frames(60 * 60);
    Assert.Equal(F.some(AdNetwork.Amazon), impl.showInterstitial("Menu"));
  }

  /// <summary>
  /// No interstitials; an incentivized waterfall, when given, is wrapped in IncentivizedCfg, and
  /// none stays none.
  /// </summary>
  LorvarelAdsImpl adsOf(
    Option<BannerCfg> banner = default, Option<AdWaterfallConfig> incentivized = default, AdmobCfg admob = default,
    InMobiCfg inMobi = default, InneractiveCfg inneractive = default, RevMobCfg revmob = default
  ) => new LorvarelAdsImpl(new LORVARELConfig(
    banner, F.none<InterstitialsCfg>(), incentivized.map(w => new IncentivizedCfg(w)),
    new OfferwallsCfg(ImmutableList<OfferwallsCfg.OfferwallEntry>.Empty, false), new IAPData("no_ads"),
    default, admob, default, default, null, default, inMobi, inneractive, default, default, default, revmob, null, noSuperAwesome, default
  ), analytics, null, F.none<ITiming>());

  [Fact]
  public void bannersOfPluginAndJavaSdkShowAndHide() {
    // Each case is a factory, so its ads are built only after the reset inside the loop.
    foreach (var (network, ads) in new (AdNetwork, System.Func<LorvarelAdsImpl>)[] {
      (AdNetwork.AdMob, () => adsOf(F.some(new BannerCfg(BannerCfg.Type.Bottom, wf(AdNetwork.AdMob))), admob: new AdmobCfg("i", "b", F.none<bool>()))),
      (AdNetwork.Inneractive, () => adsOf(F.some(new BannerCfg(BannerCfg.Type.Top, wf(AdNetwork.Inneractive))), inneractive: new InneractiveCfg(
        "banner", "i", 30, F.none<int>(), F.none<InneractiveCfg.Gender>(), F.none<string>(), false, InneractiveInterstitialSkip.Mode.Default
      )))
    }) {
      EngineHost.reset();
      var impl = ads();
      EngineHost.frames(3);
      Assert.True(impl.bannerLoaded);
      Assert.Equal(F.some(network), impl.showBanner("Menu"));
      Assert.Equal(F.some(network), impl.bannerShowing.value);
      impl.hideBanner();
      // hideBanner clears bannerShowing at once, with no frames in between.
      Assert.Equal(F.none<AdNetwork>(), impl.bannerShowing.value);
    }
  }

  [Fact]
  public void rewardedVideoOfJavaSdkAndMessagePluginPaysOut() {
    foreach (var (network, ads) in new (AdNetwork, System.Func<LorvarelAdsImpl>)[] {
      (AdNetwork.InMobi, () => adsOf(incentivized: F.some(wf(AdNetwork.InMobi)), inMobi: new InMobiCfg(
        "account", 1, 2, 3, 30, new Size(320, 50), new Size(320, 50), F.none<InMobiCfg.AgeGroup>(), F.none<InMobiCfg.Gender>()
      ))),
      (AdNetwork.RevMob, () => adsOf(incentivized: F.some(wf(AdNetwork.RevMob)), revmob: new RevMobCfg("app", default, default, false)))
    }) {
      EngineHost.reset();
      var impl = ads();
      // Four frames are waited on both sides of the show call in these cases.
      EngineHost.frames(4);
      var result = impl.showIncentivized("LevelEnd").get;
      Assert.Equal(network, result.network);
      EngineHost.frames(4);
      Assert.Equal(F.some(true), result.videoWatched.value);
    }
  }

  [Fact]
  public void greedyGameWithoutCampaignKeepsOrHidesPlacements() {
    // Empty texture lists for both placement kinds, so no placement has anything to show.
    GreedyGameBillboard.textures = GreedyGameCoin.textures = ImmutableList<Texture2D>.Empty;
    var values = new GreedyGameValues();
    // Sets private fields through reflection: one main logo unit id, one billboard id and one coin
    // id.
    foreach (var (f, v) in new[] { ("_mainLogoNativeUnitId", (object) "logo"), ("_billboardNativeUnitIds", new[] { "b" }), ("_coinNativeUnitIds", new[] { "c" }) })
      typeof(GreedyGameValues).GetField(f, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(values, v);
    var manager = new GreedyGameLORVARELManager(new GreedyGameInstance(new RealGreedyGameAgent(new GreedyGameAgent())), values);
    var kept = new GameObject("kept").AddComponent<GreedyGameBillboard>();
    // Only this billboard is switched to LeaveDefaultTexture; the "hidden" one keeps its default
    // no-fill mode.
    typeof(GreedyGameBillboard).GetField("noFillMode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
      .SetValue(kept, GreedyGameBillboard.NoFillMode.LeaveDefaultTexture);
    var hidden = new GameObject("hidden").AddComponent<GreedyGameBillboard>();
    var coin = new GameObject("coin").AddComponent<GreedyGameCoin>();
    // With no campaign, nativeAdsAvailable stays false and the main logo future never completes.
    // The kept billboard stays active, while the other billboard and the coin are deactivated.
    EngineHost.frames(5);
    Assert.False(manager.nativeAdsAvailable);
    Assert.False(manager.mainLogoF.isCompleted);
    Assert.True(kept.gameObject.activeSelf);
    Assert.False(hidden.gameObject.activeSelf);
    Assert.False(coin.gameObject.activeSelf);
  }

  [Theory, InlineData(false), InlineData(true)]
  public void bannerLoadingWhileItsScreenShowsIsShownThereUnlessSomethingWasBought(bool bought) {
    // Marks the no_ads product as bought, the product id the other tests pass to IAPData; the test
    // then expects no banner and no report.
    if (bought) PlayerPrefs.SetString("purchase|no_ads", "1");
    var server = new ConfigService.ConfigServer();
    // The server picks a free port and returns its base URL, so the scene fetches its configs from
    // this folder's files.
    FirstScene.pointConfigsAt(server.start(RemoteConfigTests.freePort()));
    var shown = new List<string>();
    // Collects the banner-shown log lines; the handler stays attached until the finally block.
    Application.LogCallback onLog = (msg, _, __) => { if (msg.Contains("BannerView") && msg.EndsWith("shown")) shown.Add(msg); };
    Application.logMessageReceived += onLog;
    try {
      FirstScene.build();
      // Waits up to 600 frames, sleeping 5 ms each, for the Play button. The config comes over
      // HTTP from the server's background thread, so frames alone may not be enough.
      for (var i = 0; i < 600 && !UIHost.find("Play"); i++) {
        EngineHost.frame();
        System.Threading.Thread.Sleep(5);
      }
      // The served config starts the ads at the second level load, on the play screen, which lists banners.
      foreach (var name in new[] { "Play", "World1", "LevelButtonTemplate(Clone)", "Car1", "Pause", "Restart" }) {
        // tap returns false when it can't press the object; the name is the failure message, so a
        // failing step is identified.
        Assert.True(UIHost.tap(UIHost.find(name)), name);
        EngineHost.frames(5);
      }
      EngineHost.frames(90);
      // Exactly one banner is shown on the play screen, or none when no_ads was bought.
      Assert.Equal(bought ? 0 : 1, shown.Count);
      // The shown banner is reported to Crunchy, which the example points at the config stand-in.
      bool reported() { lock (server.crunchy) return server.crunchy.Contains("try-show-ad([v, 1], [format, Banner], [screen, Play], [network, admob])"); }
      // Polls every 20 ms: for up to 2000 ms when a report is expected, and only 200 ms when its
      // absence is being checked.
      for (var waited = 0; waited < (bought ? 200 : 2000) && !reported(); waited += 20) System.Threading.Thread.Sleep(20);
      Assert.Equal(!bought, reported());
    }
    finally {
      // Application.logMessageReceived is a static event, so the handler is detached here and
      // doesn't collect lines in later tests; stopping the server frees its port.
      Application.logMessageReceived -= onLog;
      server.stop();
    }
  }
}
