/*
 * Tests the level-finished screen that awards coins. won builds a world and the coins screen's
 * Init from the default FKRs config, with only the finish rewards replaced. show drives one
 * finish: prepare with distance 1000, activate, tap the box, run the optional coin-tap step, tap
 * NextCoins. Thirty frames follow each tap. Ads answers every rewarded ad as watched and counts
 * the calls. The last test wires a full screens part, with objects kept across scene loads and a
 * minimal level built on each load. It checks that a car won at a finish drives the next level.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.LevelFinish;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ScreensRestTestsLevelFinish {
  /// <summary>
  /// The name is the assertion message, so a failed tap says which object it was.
  /// </summary>
  static void tap(string name) => Assert.True(UIHost.tap(UIHost.find(name)), name);

  /// <summary>
  /// No interstitial or banner is ever shown. showIncentivized always returns an AdMob result
  /// already completed with true, and counts the call in shown.
  /// </summary>
  internal class Ads : LORVARELAds {
    public int shown;
    /// <summary>
    /// Serves as bannerShowing and stays none.
    /// </summary>
    public readonly IRxRef<Option<AdNetwork>> banner = RxRef.a(F.none<AdNetwork>());
    public Option<AdNetwork> showInterstitial(string screen) => F.none<AdNetwork>();
    public IRxVal<bool> incentivizedAdAvailable => RxVal.a(true);
    public Option<IncentivizedAdResult> showIncentivized(string screen) {
      shown++;
      return F.some(new IncentivizedAdResult(AdNetwork.AdMob, Future.successful(true)));
    }
    public bool bannerLoaded => false;
    public IRxVal<Option<AdNetwork>> bannerShowing => banner;
    public Option<AdNetwork> showBanner(string screen) => F.none<AdNetwork>();
    public void hideBanner() {}
    public bool networkInitialized(AdNetwork network) => true;
    public void suicide() {}
    public bool suicided => false;
    public AdNetworkSignals signals => default;
    /// <summary>
    /// Never completes.
    /// </summary>
    public Future<Option<LazyVal<LorvarelOfferwall>>> offerwall => Future.unfulfilled<Option<LazyVal<LorvarelOfferwall>>>();
  }

  // distance 1000 × 0.1 coins a unit × (1 + 0.2) × 30 / max speed 60 = 60 coins, credited at once.
  static LevelFinishedScreenWithCoins.Init won(GameCoinsModel coins, Option<LORVARELAds> ads) {
    // The default FKRs data is kept apart from the finish rewards, which are built here.
    var d = DefaultGameConfigs.fkrs.data;
    var config = new FKRsGameConfig(new FKRsGameCfgData(d.carSelectCfg, d.generalKids, d.coins, new LevelFinishRewards(
      0, ImmutableArray<uint>.Empty, 0.1f, new FRange(0.2f, 0.2f), 5.minutes()
    )));
    var binding = new GameObject("World").AddComponent<WorldBinding>();
    binding.iapData = new IAP {androidSku = "world"};
    // The world is built on StubPurchases and has no cars.
    var world = new WorldModel(new StubPurchases(), binding, ImmutableArray<CarsSkinModel>.Empty, ImmutableArray<CarsSkinModel>.Empty, new RecordingAnalytics());
    // createScreen gets the coins model in some, so the screen can credit it.
    var init = (LevelFinishedScreenWithCoins.Init) FirstScene.coinsScreen().createScreen(
      new Subject<ScreenEvent>(), world, config, new RecordingAnalytics(), F.some(coins)
    );
    // The loop over the option runs once when ads are given and not at all otherwise.
    foreach (var a in ads) init.ads = Future.successful(a);
    return init;
  }

  static void show(LevelFinishedScreenWithCoins.Init init, Action withCoins = null) {
    // 1000 and 60 are the distance and max speed in the coin sum above won.
    init.prepareForShowing(new LevelId(0), new LevelCompletedData(
      true, F.none<FinishPlace>(), F.none<float>(), 1000, 60, Ref.a(() => 1u, _ => {}), false
    ), F.none<AdvancedLevelResult>(), true);
    init.onBecomeActive();
    tap("box");
    EngineHost.frames(30);
    // withCoins runs after the box is opened and before NextCoins.
    withCoins?.Invoke();
    tap("NextCoins");
    EngineHost.frames(30);
  }

  /// <summary>
  /// The number the screen shows in CoinAmount.
  /// </summary>
  static string counter => GameObject.Find("CoinAmount").GetComponent<Text>().text;

  [Fact]
  public void wonLevelAddsCoinsAndCountsThemUp() {
    EngineHost.reset();
    var coins = new GameCoinsModel(RxVal.a(false));
    var init = won(coins, F.none<LORVARELAds>());
    var counted = false;
    init.onCoinsCounted.subscribe(_ => counted = true);
    show(init);
    // The 60 coins are credited and shown by the time show returns; the counted callback only
    // fires after 70 more frames.
    Assert.Equal(60, coins.coins);
    Assert.Equal("60", counter);
    EngineHost.frames(70);
    Assert.True(counted);
  }

  // A tapped coin goes back to the pool once: with the next win's coins out, the pool lends another coin.
  [Fact]
  public void aTappedCoinIsNotLentTwice() {
    EngineHost.reset();
    var init = won(new GameCoinsModel(RxVal.a(false)), F.none<LORVARELAds>());
    // Captured inside the callback, while the coins are out to tap.
    CoinClicker clicker = null;
    show(init, () => {
      clicker = UnityEngine.Object.FindObjectOfType<CoinClicker>();
      UIHost.tap(UnityEngine.Object.FindObjectOfType<CoinToClick>().gameObject);
      EngineHost.frames(30);
    });
    // A second finish on the same Init puts out the next coins.
    show(init);
    // CoinClicker's private coinObjects and clickedCoinPool are read by reflection, so renaming
    // either field breaks this test.
    var coinsOut = (System.Collections.Generic.List<CoinToClick>) typeof(CoinClicker)
      .GetField("coinObjects", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(clicker);
    var pool = (CoinsToClickPool) typeof(CoinClicker)
      .GetField("clickedCoinPool", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(clicker);
    // A coin borrowed from the pool must not be one that is still out.
    Assert.DoesNotContain(pool.pool.borrow(), coinsOut);
  }

  // The doubled total is both credited and shown; within the cooldown the offer takes no click.
  [Fact]
  public void rewardedAdDoublesCoinsOnceInItsCooldown() {
    EngineHost.reset();
    var coins = new GameCoinsModel(RxVal.a(true));
    var ads = new Ads();
    var init = won(coins, F.some<LORVARELAds>(ads));
    show(init);
    // Watching doubles the 60 coins to 120.
    tap("Watch");
    EngineHost.frames(30);
    Assert.Equal((120, "120"), (coins.coins, counter));
    EngineHost.frames(70);
    // A second finish adds 60, giving 180. WatchAd inside the 5-minute cooldown does not reach
    // showIncentivized, so shown stays 1.
    show(init);
    tap("WatchAd");
    EngineHost.frames(30);
    Assert.Equal((180, 1), (coins.coins, ads.shown));
  }

  // The first finish of level 1 wins the world's locked car; "play" on it makes it the car of the next level.
  [Fact]
  public void aWonCarPickedToPlayDrivesTheNextLevel() {
    EngineHost.reset();
    // Everything parented under Kept survives scene loads, so the canvas, binding, car and sprites
    // outlive the load that Play starts.
    var kept = new GameObject("Kept");
    UnityEngine.Object.DontDestroyOnLoad(kept);
    // Editor billing with no skus.
    var iab = TLPIAB.create(new RecordingAnalytics(), TLPIAB.EditorInitData.instance, ImmutableArray<string>.Empty);
    var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
    canvas.transform.SetParent(kept.transform);
    var data = kept.AddComponent<Assets.Code.GameType.DataForGameType>();
    data.gameIAPs = new Assets.Code.GameType.GameIAPs();
    var binding = new GameObject("DESERT").AddComponent<WorldBinding>();
    binding.transform.SetParent(kept.transform);
    binding.iapData = new IAP { androidSku = "desert" };
    binding.levelsFromBlocks = new WorldBinding.LevelsFromBlocksOpt();
    // FirstScene.set writes the private serialized _playerStartingHp with an empty option.
    FirstScene.set(binding, "_playerStartingHp", new com.beltelor.ObroVia.unity_serialization.UnityOptionInt());
    binding.carSelectScreenPrefab = CarSelectScreenFKR.create(4);
    binding.carPhysics = PlayTests.car(out _);
    binding.carPhysics.transform.SetParent(kept.transform);
    binding.finishScreenPrefab = FirstScene.coinsScreen();
    data.worlds = new[] { binding };
    // Two cars with lower-cased skus; only Mine is unlocked, leaving Prize as the world's locked
    // car to win.
    var cars = new[] { "Mine", "Prize" }.Select(n => {
      var sprites = new GameObject(n).AddComponent<CarSprites>();
      sprites.iapData = new IAP { androidSku = n.ToLower() };
      sprites.transform.SetParent(kept.transform);
      return CarsSkinModel.a(iab, sprites);
    }).ToImmutableArray();
    cars[0].unlockTemporary();
    var worlds = ImmutableArray.Create(new WorldModel(iab, binding, cars, ImmutableArray<CarsSkinModel>.Empty, new RecordingAnalytics()));
    worlds[0].unlockTemporary();
    var d = DefaultGameConfigs.fkrs.data;
    // Unlike won, the reward list holds 1, which is what lets the first finish win a car.
    var config = new FKRsGameConfig(new FKRsGameCfgData(d.carSelectCfg, d.generalKids, d.coins, new LevelFinishRewards(
      0, ImmutableArray.Create(1u), 0.1f, new FRange(0.2f, 0.2f), 5.minutes()
    )));
    var part = new Assets.Code.Init.ScreensInitPart(new Assets.Code.Init.ScreensInitPartArgs(
      data, worlds, RxRef.a(worlds[0]), F.some(new GameCoinsModel(RxVal.a(false))), F.none<AdvancedGameModel>(),
      config, new RecordingAnalytics(), Future.unfulfilled<LORVARELAds>(), iab, GameFlavor.FKRs, canvas.transform
    ), ImmutableList<IScreen>.Empty);
    part.init(null, null);
    part.sc.changeScreen(part.screens.start);
    // Every scene load builds a minimal level with its finish at x 50. The hook is static, so
    // finally clears it for other tests.
    EngineHost.onLoadScene = name => Level.createMinimal(finishX: 50);
    try {
      tap("Play");
      tap("World1");
      UIHost.tap(part.screens.levelSelect.value.gameObject.GetComponentInChildren<Assets.Code.Screens.ScreenElements.LevelButton>().gameObject);
      tap("Car1");
      EngineHost.frame();
      // Moving the car to x 60, past the finish at 50, ends the level.
      PlayScreen.carInstance.get.body.position = new Vector2(60, 0);
      EngineHost.frame();
      tap("box");
      EngineHost.frames(30);
      // PlayCar picks the won car, and _next then starts the next level.
      tap("PlayCar");
      EngineHost.frames(30);
      tap("_next");
      EngineHost.frame();
      // Level id 1 is the next level, and it is driven by Prize.
      Assert.Equal((1, "Prize"), (PlayScreen.instance.get.levelId.id, PlayScreen.instance.get.carSprites.get.name));
    }
    finally { EngineHost.onLoadScene = null; }
  }
}
