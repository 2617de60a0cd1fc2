/*
 * Walks the FKRs screen flow through ScreensInitPart. Game builds two worlds, DESERT and ICE, and
 * gives each a car select screen and a number of cars, of which only the first is unlocked. It
 * unlocks DESERT, records every play request and starts on the start screen. Billing comes from
 * Store, which answers at once from memory, and the ads future never completes. Tests tap named UI
 * objects or press pad buttons and keys, then check the active screen, analytics events, the skus
 * asked of the store and UI state. Some tests build game components outside the flow and fill
 * their private fields by reflection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using Assets.Code;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.ScreenElements;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ScreensTests {

  /// <summary>
  /// Tests set bought and sku_ directly, and the screens see the change through everBeenPurchased
  /// and details.
  /// </summary>
  class Purchase : IPrefStoredPurchase {
    public string sku { get; set; }
    public IRxRef<bool> bought = RxRef.a(false);
    public IRxRef<Option<LORVARELSku>> sku_ = RxRef.a(F.none<LORVARELSku>());
    public IRxVal<bool> everBeenPurchased => bought;
    public IRxVal<Option<LORVARELSku>> details => sku_;
  }

  // The store as a device sees it: prices known, every purchase answered unpaid.
  class Store : ITLPIAB, ITLPSupportedIAB {
    /// <summary>
    /// Filled on demand by getPurchase; tests call getPurchase before writing to an entry so the
    /// entry exists.
    /// </summary>
    public readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();
    public readonly List<string> asked = new List<string>();
    /// <summary>
    /// The first lookup of a sku creates its Purchase, and later lookups return that same object,
    /// so the screens and the test share it.
    /// </summary>
    public IPrefStoredPurchase getPurchase(string sku) {
      if (!purchases.ContainsKey(sku)) purchases[sku] = new Purchase { sku = sku };
      return purchases[sku];
    }
    /// <summary>
    /// Billing is always supported and the future is already complete.
    /// </summary>
    public Future<Option<ITLPSupportedIAB>> billingSupported => Future.successful(F.some<ITLPSupportedIAB>(this));
    /// <summary>
    /// Records each sku asked for and answers none at once, as for an unpaid purchase.
    /// </summary>
    public Future<Option<LORVARELPurchase>> purchaseProduct(string sku) {
      asked.Add(sku);
      return Future.successful(F.none<LORVARELPurchase>());
    }
    public void restorePurchases() {}
  }

  class Game {
    public readonly RecordingAnalytics analytics = new RecordingAnalytics();
    public readonly Store store = new Store();
    public readonly ImmutableArray<WorldModel> worlds;
    public readonly GameCoinsModel coins = new GameCoinsModel(RxVal.a(false));
    public readonly ScreensInitPart part;
    /// <summary>
    /// One entry per play request: the level and the chosen car's sprites.
    /// </summary>
    public readonly List<System.Tpl<LevelId, Option<CarSprites>>> played = new List<System.Tpl<LevelId, Option<CarSprites>>>();

    /// <summary>
    /// The coins model is mapped from the config option, so the screens receive it only when a
    /// config is given.
    /// </summary>
    public Game(int carsPerWorld = 2, int carsPerPage = 4, FKRsGameConfig config = null) {
      EngineHost.reset();
      var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
      var data = new GameObject("Data").AddComponent<DataForGameType>();
      data.gameIAPs = new GameIAPs();
      data.worlds = new[] { "DESERT", "ICE" }.Select(name => {
        var w = new GameObject(name).AddComponent<WorldBinding>();
        w.iapData = new IAP { androidSku = name.ToLower() };
        w.carSelectScreenPrefab = CarSelectScreenFKR.create(carsPerPage);
        return w;
      }).ToArray();
      worlds = data.worlds.Select(w => new WorldModel(store, w,
        Enumerable.Range(0, carsPerWorld).Select(i => {
          // Car names join world and index, for example DESERTCar1, and the sku is the lower-cased
          // name, desertcar1; button CarN shows the car at index N-1.
          var sprites = new GameObject(w.name + "Car" + i).AddComponent<CarSprites>();
          sprites.iapData = new IAP { androidSku = sprites.name.ToLower() };
          var car = CarsSkinModel.a(store, sprites);
          if (i == 0) car.unlockTemporary();
          return car;
        }).ToImmutableArray(),
        ImmutableArray<CarsSkinModel>.Empty, analytics
      )).ToImmutableArray();
      worlds[0].unlockTemporary();
      part = new ScreensInitPart(new ScreensInitPartArgs(
        data, worlds, RxRef.a(worlds[0]), F.opt(config).map(_ => coins), F.none<AdvancedGameModel>(),
        config, analytics, Future.unfulfilled<LORVARELAds>(), store, GameFlavor.FKRs, canvas.transform
      ), ImmutableList<Assets.Code.Screens.IScreen>.Empty);
      part.init(null, null);
      // Subscribed before the first screen change, so no play request is missed.
      part.play.subscribe(played.Add);
      part.sc.changeScreen(part.screens.start);
    }

    public ScreensEnum active => part.sc.active.value.screenType;
    public void tap(string name) => Assert.True(UIHost.tap(UIHost.find(name)), name);
    /// <summary>
    /// The level buttons of the level select screen currently built.
    /// </summary>
    public LevelButton[] levels => part.screens.levelSelect.value.gameObject.GetComponentsInChildren<LevelButton>();
  }

  [Fact]
  public void clicksWalkFromStartToCarSelectAndBackReturns() {
    var g = new Game();
    g.tap("Play");
    Assert.Equal(ScreensEnum.WorldSelect, g.active);
    g.tap("World1");
    Assert.Equal(ScreensEnum.LevelSelect, g.active);
    UIHost.tap(g.levels[0].gameObject);
    Assert.Equal(ScreensEnum.CarSelect, g.active);
    // Escape goes back one screen, to the level select.
    EngineHost.key(KeyCode.Escape, true);
    EngineHost.frame();
    Assert.Equal(ScreensEnum.LevelSelect, g.active);
    // Each screen change logs a view, and the level select's name carries the world name.
    Assert.Equal(new[] { "Start", "WorldSelect", "LevelSelectDESERT", "CarSelect", "LevelSelectDESERT" },
      g.analytics.events.OfType<AE_ScreenView>().Select(e => e.screenName));
    UIHost.tap(g.levels[0].gameObject);
    g.tap("Car1");
    // Car1 is the unlocked first car, so tapping it plays level 0.
    Assert.Equal(0, g.played.Single()._1.id);
  }

  [Fact]
  public void lockedLevelStaysAndLockedCarOpensItsUnlockScreen() {
    var g = new Game();
    g.tap("Play");
    g.tap("World1");
    // The second level is locked, so tapping it leaves the screen unchanged.
    UIHost.tap(g.levels[1].gameObject);
    Assert.Equal(ScreensEnum.LevelSelect, g.active);
    UIHost.tap(g.levels[0].gameObject);
    // Car2 is index 1 and locked, so nothing plays and its unlock screen opens.
    g.tap("Car2");
    Assert.Empty(g.played);
    Assert.Equal(ScreensEnum.CarUnlock, g.active);
  }

  [Fact]
  public void carClickAndAnUnpaidCarBuyAreReported() {
    var g = new Game();
    // Creates the entry for desertcar1, the sku of Car2, so its price can be set.
    g.store.getPurchase("desertcar1");
    g.store.purchases["desertcar1"].sku_.value = F.some(new LORVARELSku("desertcar1", "0,49 €"));
    g.tap("Play");
    g.tap("World1");
    UIHost.tap(g.levels[0].gameObject);
    g.tap("Car2");
    g.tap("Buy");
    var selected = g.analytics.events.OfType<AE_CarSelected>().Single();
    Assert.Equal(("DESERTCar1", true), (selected.car, selected.locked));
    var bought = g.analytics.events.OfType<AE_IAPPurchase>().Single();
    // The unpaid answer is logged as a failed IAP purchase under the sku.
    Assert.Equal(("desertcar1", false), (bought.analyticsId, bought.success));
  }

  [Fact]
  public void boughtNoAdsSwapsTheUnlockScreensNoAdsObjects() {
    var g = new Game();
    var on = new GameObject("NoAdsOn");
    on.SetActive(false);
    var off = new GameObject("NoAdsOff");
    // Every ItemUnlockScreen beside the world unlock screen, inactive ones included, gets the two
    // objects in its private no-ads arrays.
    foreach (var s in g.part.screens.worldUnlock.gameObject.transform.parent.GetComponentsInChildren<ItemUnlockScreen>(true))
      foreach (var (field, go) in new[] { ("noAdsObjectsToEnable", on), ("noAdsObjectsToDisable", off) })
        typeof(ItemUnlockScreen).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(s, new[] { go });
    g.store.getPurchase("no_ads");
    // Setting bought is enough: the screens follow everBeenPurchased, enabling the first object
    // and disabling the second without any purchase call.
    g.store.purchases["no_ads"].bought.value = true;
    Assert.Equal((true, false), (on.activeSelf, off.activeSelf));
  }

  [Fact]
  public void rightTriggerTurnsTheConfigsCarPagesAndWrapsAround() {
    var d = DefaultGameConfigs.fkrs.data;
    // Five cars at two a page make three pages, with wrap-around on.
    var g = new Game(carsPerWorld: 5, config: new FKRsGameConfig(new FKRsGameCfgData(new CarSelectCfg(
      wrapCarouselAround: true, selectedPageItemsScale: 1.05f, adjacentToSelectedPageItemsScale: 0.7f, otherPagesItemsScale: 0.7f,
      spaceBetweenSelectedAndAdjacentPages: 860, spaceBetweenOtherPages: 660, itemsPerPage: 2
    ), d.generalKids, d.coins, d.levelFinishSettings)));
    g.tap("Play");
    g.tap("World1");
    UIHost.tap(g.levels[0].gameObject);
    // The selected page is drawn at the selected-page scale of 1.05.
    Assert.Equal(1.05f, UIHost.find("Page1").transform.localScale.x);
    var pad = new InControl.InputDevice();
    InControl.InputManager.AttachDevice(pad);
    EngineHost.frame();
    foreach (var page in new[] { "Page2", "Page3", "Page1" }) {
      pad.press(InControl.InputControlType.RightTrigger, true);
      EngineHost.frames(2);
      pad.press(InControl.InputControlType.RightTrigger, false);
      EngineHost.frames(2);
      // Only the current page can be found; three pulls go Page2, Page3 and wrap back to Page1,
      // and a Page4 never exists.
      Assert.Equal(new[] { page }, new[] { "Page1", "Page2", "Page3", "Page4" }.Where(p => UIHost.find(p)));
    }
    InControl.InputManager.DetachDevice(pad);
  }

  [Fact]
  public void lockedWorldShowsItsPriceAndAnUnpaidBuyKeepsItLocked() {
    var g = new Game();
    g.store.getPurchase("ice");
    g.store.purchases["ice"].sku_.value = F.some(new LORVARELSku("ice", "0,99 €"));
    g.tap("Play");
    // ICE is not unlocked, so World2 opens its unlock screen.
    g.tap("World2");
    Assert.Equal(ScreensEnum.WorldUnlock, g.active);
    Assert.Equal("0,99 €", UIHost.find("Price").GetComponent<UnityEngine.UI.Text>().text);
    g.tap("Buy");
    // Buy asks the store for ice exactly once.
    Assert.Equal(new[] { "ice" }, g.store.asked);
    Assert.False(g.worlds[1].isUnlocked.value);
    Assert.False(UIHost.find("BuyAll"));
  }

  [Fact]
  public void coinsReachingTheConfigPriceUnlockTheWorldForGoodAndGoOnToItsLevels() {
    var g = new Game(config: DefaultGameConfigs.fkrs);
    // 4999 is one short of ICE's coin price of 5000 in the default config, so BuyWithCoins is
    // hidden.
    g.coins.coins = 4999;
    g.tap("Play");
    g.tap("World2");
    Assert.Equal("5000", UIHost.find("CoinPrice").GetComponent<UnityEngine.UI.Text>().text);
    Assert.False(UIHost.find("BuyWithCoins"));
    // 5200 minus the 5000 price leaves 200.
    g.coins.coins = 5200;
    g.tap("BuyWithCoins");
    Assert.Equal((200, ScreensEnum.LevelSelect), (g.coins.coins, g.active));
    // A new WorldModel over the same binding and store also reads unlocked, so the unlock lasts
    // beyond the model that made it.
    Assert.True(new WorldModel(g.store, g.worlds[1].binding, ImmutableArray<CarsSkinModel>.Empty,
      ImmutableArray<CarsSkinModel>.Empty, g.analytics).isUnlocked.value);
    var unlock = g.analytics.events.OfType<AE_WorldUnlockConfirmation>().Single();
    Assert.Equal(("ICE", true, 5000), (unlock.worldName, unlock.successful, unlock.price));
  }

  [Fact]
  public void mapFogFollowsLevelsCompleted() {
    var g = new Game();
    // The fog is internal to the game: built through its serialized fields, as the designer does.
    var fogType = typeof(LevelButton).Assembly.GetType("Assets.Code.Screens.ScreenElements.AdvancedMapFog");
    var blockType = fogType.GetNestedType("FogBlockData", System.Reflection.BindingFlags.NonPublic);
    var fog = new GameObject("Fog").AddComponent(fogType);
    var content = (RectTransform) new GameObject("Content", typeof(RectTransform)).transform;
    var blocks = Array.CreateInstance(blockType, 2);
    var gos = new[] { new GameObject("Block1"), new GameObject("Block2") };
    for (var i = 0; i < 2; i++) {
      var b = Activator.CreateInstance(blockType, true);
      // Block 1 covers levels 0 to 4 with scroll width 100; block 2 covers 5 to 9 with width 200.
      foreach (var (f, v) in new (string, object)[] { ("go", gos[i]), ("minLevel", i * 5), ("maxLevel", i * 5 + 4), ("scrollWidth", 100 + i * 100) })
        blockType.GetField(f).SetValue(b, v);
      blocks.SetValue(b, i);
    }
    fogType.GetField("blockDatas").SetValue(fog, blocks);
    fogType.GetField("scrollContent").SetValue(fog, content);
    ((Assets.Code.Screens.IWorldBoundedScreenElement) fog).init(g.worlds[0]);
    // With no level completed, only the first block is active.
    Assert.Equal((true, false), (gos[0].activeSelf, gos[1].activeSelf));
    // Five completed falls in block 2's range: block 2 turns on, block 1 off, and the content
    // width becomes 200.
    g.worlds[0].levelsCompleted.value = 5;
    Assert.Equal((false, true, 200f), (gos[0].activeSelf, gos[1].activeSelf, content.sizeDelta.x));
  }

  // A bar that grows while its value is over its old block count fills the new blocks too.
  [Fact]
  public void aBlockBarThatGrowsFillsItsNewBlocks() {
    EngineHost.reset();
    var go = new GameObject("Bar");
    // Inactive while the private _firstBlock is set, so the bar starts with it filled in.
    go.SetActive(false);
    var bar = go.AddComponent<game_general.Utils.Behaviours.BlockBar>();
    var block = new GameObject("Block").AddComponent<game_general.Utils.Behaviours.BlockBarElement>();
    block.transform.SetParent(bar.transform);
    block.bar = block.gameObject.AddComponent<UnityEngine.UI.Image>();
    FirstScene.set(bar, "_firstBlock", block);
    go.SetActive(true);
    // activeActions is set to 3 while the bar has one block, and the bar then grows to 3; all
    // three blocks end up with alpha 1.
    bar.activeActions = 3;
    bar.maxActions = 3;
    Assert.Equal(new[] { 1f, 1f, 1f }, bar.GetComponentsInChildren<game_general.Utils.Behaviours.BlockBarElement>().Select(b => b.bar.color.a));
  }

  [Fact]
  public void fourteenLevelsMakeTwoGridPagesThatThePageButtonsAndThePaginationTurn() {
    var g = new Game();
    // ICE gets 14 levels through its private _numberOfLevels.
    FirstScene.set(g.worlds[1].binding, "_numberOfLevels", 14);
    var screen = Assets.Code.Screens.Forwarded.LevelSelectScreen.createGrid(null);
    var grid = screen.GetComponentInChildren<LevelSelectPanelGrid>(true);
    // The pagination bar is added under the grid with a single template block.
    var bar = Assets.Code.Screens.ScreenViews.panel("Pagination", grid.transform).AddComponent<game_general.Utils.Behaviours.BlockBar>();
    var block = new GameObject("Block").AddComponent<game_general.Utils.Behaviours.BlockBarElement>();
    block.bar = block.gameObject.AddComponent<UnityEngine.UI.Image>();
    FirstScene.set(bar, "_firstBlock", block);
    FirstScene.set(grid, "pagination", bar);
    new Assets.Code.Screens.Forwarded.LevelSelectScreen.Init(screen, g.worlds[1], F.none<AdvancedGameModel>()).onBecomeActive();
    var pages = grid.GetComponent<Assets.Code.UI.Carousel>().elements;
    // The 14 levels split into a full page of 12 and a page of 2.
    Assert.Equal(new[] { 12, 2 }, pages.Select(p => p.GetComponentsInChildren<LevelButton>(true).Length));
    Assert.Equal(2u, bar.maxActions);
    g.tap("NextPage");
    // NextPage shows the second page and sets the bar to 2.
    Assert.Equal((false, true, 2f), (pages[0].activeSelf, pages[1].activeSelf, bar.activeActions));
    // Tapping the first pagination block goes back to page 1, and the bar reads 1.
    UIHost.tap(block.gameObject);
    Assert.Equal((true, 1f), (pages[0].activeSelf, bar.activeActions));
  }
}
