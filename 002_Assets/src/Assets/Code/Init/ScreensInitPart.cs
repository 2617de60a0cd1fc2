/*
 * Builds the menu screens from the worlds and joins them into one navigation flow, run by a
 * ScreenController that shows one screen at a time and keeps a stack of left screens for back.
 * ScreensInitPartArgs brings the models and services in. The constructor makes the start screen,
 * the world select and one level select per world. init then adds one car select per world and
 * both unlock screens, and subscribes their clicks to change screens, buy through billing, spend
 * coins, or push the chosen level and car to play. Every per-world array follows the order of
 * args.worlds, and the selected-world lookups rely on that.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.Unlock;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Components.MouseCursor;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>What the screens are made from and report to.</summary>
  public class ScreensInitPartArgs {
    public readonly DataForGameType gameData;
    public readonly ImmutableArray<WorldModel> worlds;
    /// <summary>
    /// The world the player picked; the level select and car select of Screens follow it by
    /// worlds.IndexOf, so it must be one of worlds.
    /// </summary>
    public readonly IRxRef<WorldModel> selectedWorld;
    /// <summary>
    /// Only when this is set, and gameConfig is an FKRsGameConfig, does init wire the coin purchase
    /// on the world unlock screen.
    /// </summary>
    public readonly Option<GameCoinsModel> coins;
    public readonly Option<AdvancedGameModel> advanced;
    public readonly IGameSpecificConfig gameConfig;
    public readonly CyteRo analytics;
    public readonly Future<LORVARELAds> ads;
    public readonly ITLPIAB iab;
    public readonly GameFlavor flavor;
    /// <summary>The root canvas the screens are put in.</summary>
    public readonly Transform canvas;

    public ScreensInitPartArgs(
      DataForGameType gameData, ImmutableArray<WorldModel> worlds, IRxRef<WorldModel> selectedWorld,
      Option<GameCoinsModel> coins, Option<AdvancedGameModel> advanced, IGameSpecificConfig gameConfig,
      CyteRo analytics, Future<LORVARELAds> ads, ITLPIAB iab, GameFlavor flavor, Transform canvas
    ) {
      this.gameData = gameData;
      this.worlds = worlds;
      this.selectedWorld = selectedWorld;
      this.coins = coins;
      this.advanced = advanced;
      this.gameConfig = gameConfig;
      this.analytics = analytics;
      this.ads = ads;
      this.iab = iab;
      this.flavor = flavor;
      this.canvas = canvas;
    }
  }

  /// <summary>
  /// Shows one screen at a time and remembers the screens left, for going back.
  /// </summary>
  public class ScreenController {
    /// <summary>
    /// The screen active before the first changeScreen; its onLeaveTo returns false, so it never
    /// enters the back history and back cannot return to it.
    /// </summary>
    class NoScreen : DefaultScreen {
      public NoScreen() : base(ScreensEnum.Loading, null) {}
      public override GameObject gameObject => null;
      public override bool onLeaveTo(IUsableScreen newScreen) => false;
      public override void onBecomeActive() {}
    }

    /// <summary>
    /// Starting with NoScreen keeps the active value non-null, so changeScreen and back can always
    /// call into it.
    /// </summary>
    readonly IRxRef<IScreen> _active = RxRef.a<IScreen>(new NoScreen());
    public IRxVal<IScreen> active => _active;
    /// <summary>
    /// Screens whose onLeaveTo returned true, most recent on top; back pops from here.
    /// </summary>
    readonly Stack<IScreen> history = new Stack<IScreen>();
    readonly CyteRo analytics;

    public ScreenController(CyteRo analytics) { this.analytics = analytics; }

    public void changeScreen(IUsableScreen screen) {
      var current = _active.value;
      // Asking for the screen already shown does nothing, so it is neither pushed onto the history
      // nor reported again.
      if (current == screen) return;
      // onLeaveTo hides the old screen and its answer decides whether back can return to it;
      // leaving NoScreen answers false, so the first screen shown has nothing under it.
      if (current.onLeaveTo(screen)) history.Push(current);
      show(screen);
    }

    /// <summary>
    /// The active screen handles back first; else the last screen left comes back. Nothing happens
    /// while the active screen blocks screen events.
    /// </summary>
    public void back() {
      var current = _active.value;
      // Back stops at the first of three cases: the screen blocks events, the screen handles back
      // itself, or no screen was left before.
      if (current.blockScreenEvents.value || current.handleBack() || history.Count == 0) return;
      var previous = history.Pop();
      // The answer of onLeaveTo is ignored here, so the screen being left is not pushed and going
      // back never grows the history.
      current.onLeaveTo((IUsableScreen) previous);
      show(previous);
    }

    public void clearHistory() => history.Clear();

    /// <summary>
    /// The new value is set first, so subscribers of active, such as the back button's visibility,
    /// see the new screen; the screen is then shown and its name reported.
    /// </summary>
    void show(IScreen screen) {
      _active.value = screen;
      screen.onBecomeActive();
      analytics.report(new AE_ScreenView(screen.baseScreenName + screen.nameSuffix));
    }
  }

  public class ScreensInitPart {
    public class Screens {
      public readonly StartScreen.Init start;
      public readonly WorldSelectScreen.Init worldSelect;
      public readonly ImmutableArray<LevelSelectScreen.Init> levelSelects;
      /// <summary>The selected world's level select.</summary>
      public readonly IRxVal<LevelSelectScreen.Init> levelSelect;
      /// <summary>
      /// Like carSelect and worldUnlock, this stays unset until init assigns it.
      /// </summary>
      public ImmutableArray<CarSelectScreenBase.Init> carSelects { get; internal set; }
      /// <summary>The selected world's car select; set by init.</summary>
      public IRxVal<CarSelectScreenBase.Init> carSelect { get; internal set; }
      public WorldUnlockScreen.Init worldUnlock { get; internal set; }
      /// <summary>
      /// Screens from the caller; the constructor only hides them and wires nothing to them.
      /// </summary>
      public readonly ImmutableList<IScreen> extra;

      internal Screens(
        StartScreen.Init start, WorldSelectScreen.Init worldSelect,
        ImmutableArray<LevelSelectScreen.Init> levelSelects, IRxVal<LevelSelectScreen.Init> levelSelect,
        ImmutableList<IScreen> extra
      ) {
        this.start = start;
        this.worldSelect = worldSelect;
        this.levelSelects = levelSelects;
        this.levelSelect = levelSelect;
        this.extra = extra;
      }
    }

    protected readonly ScreensInitPartArgs args;
    public readonly ScreenController sc;
    public readonly Screens screens;
    public readonly Subject<ScreenEvent> screenEvents = new Subject<ScreenEvent>();
    /// <summary>
    /// Set by a level click and read on the next unlocked car click.
    /// </summary>
    public readonly IRxRef<LevelId> selectedLevel = RxRef.a(new LevelId(0));
    /// <summary>
    /// None until an unlocked car is clicked.
    /// </summary>
    public readonly IRxRef<Option<CarsSkinModel>> selectedCar = RxRef.a(F.none<CarsSkinModel>());
    readonly Subject<System.Tpl<LevelId, Option<CarSprites>>> _play = new Subject<System.Tpl<LevelId, Option<CarSprites>>>();
    /// <summary>The level and car chosen to play, when an unlocked car is clicked.</summary>
    public IObservable<System.Tpl<LevelId, Option<CarSprites>>> play => _play;
    /// <summary>The more-games module's screens, where the data names it.</summary>
    public Option<TryMoreGamesLORVARELModule.Init> moreGames { get; private set; }

    public ScreensInitPart(ScreensInitPartArgs args, ImmutableList<IScreen> extraScreens) {
      this.args = args;
      sc = new ScreenController(args.analytics);
      var canvas = args.canvas;
      var worlds = args.worlds;
      // Each world gets its own level select, made from the binding's prefab when one is set and
      // otherwise built in code with numberOfLevels; index i belongs to worlds[i].
      var levelSelects = worlds.Select(w => new LevelSelectScreen.Init(
        w.binding.levelSelectScreenPrefab
          ? Object.Instantiate(w.binding.levelSelectScreenPrefab, canvas)
          : LevelSelectScreen.create(canvas, w.binding.numberOfLevels),
        w, args.advanced
      )).ToImmutableArray();
      // Level selects start hidden; changeScreen shows one through onBecomeActive.
      foreach (var s in levelSelects) s.gameObject.SetActive(false);
      // levelSelect looks the selected world up by position, e.g. selecting worlds[2] yields
      // levelSelects[2].
      screens = new Screens(
        new StartScreen.Init(StartScreen.create(canvas)),
        new WorldSelectScreen.Init(WorldSelectScreen.create(canvas, worlds.Length), worlds),
        levelSelects, args.selectedWorld.map(w => levelSelects[worlds.IndexOf(w)]),
        extraScreens
      );
      foreach (var s in extraScreens) s.gameObject.SetActive(false);
    }

    /// <summary>
    /// A subclass can override these hooks to change where start and a world click lead and which
    /// car sprites go to play.
    /// </summary>
    protected virtual IUsableScreen onStartClickChangeScreen => screens.worldSelect;
    protected virtual IUsableScreen onWorldSelectClickChangeScreen => screens.levelSelect.value;
    /// <summary>
    /// None while no car is selected, else the selected car's prefab.
    /// </summary>
    protected virtual Option<CarSprites> selectedCarSprites => selectedCar.value.map(c => c.prefab);

    /// <summary>
    /// Makes the car selects and joins the screens: start → world select → level select → car
    /// select → play; back (button or Escape) returns, home goes to the start.
    /// </summary>
    public void init(Camera canvasCamera, ControllerMouseCursor.Init controllerMouseCursor) {
      // Without a controller cursor, the car selects get a fixed position at zero.
      var mouse = controllerMouseCursor != null
        ? controllerMouseCursor.cursorPosition : RxVal.a(new ScreenPosition(Vector2.zero));
      var worlds = args.worlds;
      // One car select per world, built from the world's prefab and kept in the order of worlds,
      // then hidden until shown.
      var carSelects = worlds.Select(w => {
        var s = Object.Instantiate(w.binding.carSelectScreenPrefab, args.canvas)
          .createScreen(w, args.gameConfig, args.analytics, canvasCamera, mouse);
        s.gameObject.SetActive(false);
        return s;
      }).ToImmutableArray();
      screens.carSelects = carSelects;
      // Same lookup by position as levelSelect.
      screens.carSelect = args.selectedWorld.map(w => carSelects[worlds.IndexOf(w)]);

      var worldUnlock = screens.worldUnlock = new WorldUnlockScreen.Init(
        WorldUnlockScreen.create(args.canvas), args.ads, args.analytics, args.selectedWorld
      );
      // The unlock screen shows the price of the full-game product; the car unlock screen does the
      // same.
      worldUnlock.setAllContentPrice(args.iab.getPurchase(args.gameData.gameIAPs.fullGame.skuForCurrentPlatform));
      // The world is read at click time, so the button buys whichever world is selected then.
      worldUnlock.buyOneItem.onClick.subscribe(_ => buy(args.selectedWorld.value.binding.iapData));
      worldUnlock.buyAllContent.onClick.subscribe(_ => buy(args.gameData.gameIAPs.fullGame));
      // With coins, the config's coin price unlocks the selected world for good while the coins reach it.
      foreach (var coins in args.coins) foreach (var config in F.opt(args.gameConfig as FKRsGameConfig)) {
        var price = config.coins.worldCoinPrice;
        worldUnlock.coinPrice.text = price.ToString();
        // The coin button is shown only while the balance reaches the price, e.g. with a price of
        // 500 and 499 coins it is hidden; it updates on each change of the balance.
        coins.coinsRx.subscribe(c => worldUnlock.buyWithCoins.gameObject.SetActive(c >= price));
        worldUnlock.buyWithCoins.onClick.subscribe(_ => {
          var world = args.selectedWorld.value;
          // The balance goes through coinsRx, which is kept in prefs; unlockPermanently then sets
          // the world's saved flag, which unlocks it and runs the handler below.
          coins.coins -= price;
          args.analytics.report(new AE_WorldUnlockConfirmation(world.binding.name, AE_WorldUnlockConfirmation.Method.Coins, true, price));
          world.unlockPermanently();
        });
      }
      // A world unlocked on its unlock screen, bought or for coins, goes on to its levels.
      foreach (var w in worlds) w.isUnlocked.filter(u => u).subscribe(_ => {
        // The handler acts only while the unlock screen shows this very world; an unlock at any
        // other time changes no screen.
        if (sc.active.value != worldUnlock || args.selectedWorld.value != w) return;
        // Back leaves the unlock screen and returns to the world select, so the level select is
        // then pushed over the world select and not over the unlock screen.
        sc.back();
        sc.changeScreen(onWorldSelectClickChangeScreen);
      });

      screens.start.play.subscribe(_ => sc.changeScreen(onStartClickChangeScreen));
      screens.worldSelect.worldClick.subscribe(w => {
        // The world is set before the screen changes, because the target level select is derived
        // from it.
        args.selectedWorld.value = w;
        sc.changeScreen(w.isUnlocked.value ? onWorldSelectClickChangeScreen : worldUnlock);
      });
      foreach (var s in screens.levelSelects) s.levelClick.subscribe(level => {
        selectedLevel.value = level;
        sc.changeScreen(screens.carSelect.value);
      });
      // The locked car shown on the car unlock screen; it is null until a locked car is clicked,
      // and buyOneItem reads it at click time.
      var lockedCar = RxRef.a<CarsSkinModel>(null);
      var carUnlock = new CarUnlockScreen.Init(
        ItemUnlockScreenWithAds.create<CarUnlockScreen>(args.canvas, "CarUnlockScreen"), args.ads, args.analytics, lockedCar
      );
      carUnlock.setAllContentPrice(args.iab.getPurchase(args.gameData.gameIAPs.fullGame.skuForCurrentPlatform));
      carUnlock.buyOneItem.onClick.subscribe(_ => buy(lockedCar.value.iapData));
      carUnlock.buyAllContent.onClick.subscribe(_ => buy(args.gameData.gameIAPs.fullGame));
      // With ads bought off, the unlock screens show their no-ads objects instead.
      args.iab.getPurchase(args.gameData.gameIAPs.noAds.skuForCurrentPlatform).everBeenPurchased.filter(b => b)
        .subscribe(_ => { worldUnlock.disableNoAds(); carUnlock.disableNoAds(); });
      // A locked car opens the car unlock screen; an unlocked one is stored first, because
      // selectedCarSprites reads selectedCar, and then the level and sprites go to play.
      foreach (var s in carSelects) s.carClick.subscribe(car => {
        args.analytics.report(new AE_CarSelected(car.prefab.name, !car.isUnlocked.value));
        if (!car.isUnlocked.value) {
          lockedCar.value = car;
          sc.changeScreen(carUnlock);
          return;
        }
        selectedCar.value = F.some(car);
        _play.push(F.t(selectedLevel.value, selectedCarSprites));
      });
      screenEvents.subscribe(e => {
        // Home shows the start screen, then clears the history, so the screen just left is dropped
        // too and back on the start screen does nothing.
        if (e is ScreenEventHomeClicked) {
          sc.changeScreen(screens.start);
          sc.clearHistory();
        }
      });
      initBackButton();
      new PlayScreen.Init(this, args);
    }

    /// <summary>
    /// Puts the more-games module's screens in the canvas; the start screen offers More games as the
    /// config says, and it opens the more-games screen.
    /// </summary>
    public void initMoreGames(TryMoreGamesLORVARELModule.Init module, bool onStartScreen) {
      // The module's screens keep their local layout in the canvas (worldPositionStays false) and
      // start hidden.
      foreach (var s in module.screens) {
        s.gameObject.transform.SetParent(args.canvas, false);
        s.gameObject.SetActive(false);
      }
      screens.start.showTLPXPromo(onStartScreen);
      screens.start.moreGames.subscribe(_ => sc.changeScreen(module.moreGamesScreen));
      // moreGames stays none unless this runs.
      moreGames = F.some(module);
    }

    /// <summary>Asks the store for the purchase and reports its outcome; the models follow what it answers.</summary>
    void buy(IAP iap) =>
      args.iab.billingSupported.onComplete(supported => {
        // A purchase is only asked for once billing answers with a value; the analytics event
        // records whether the store returned a purchase.
        foreach (var iab in supported) iab.purchaseProduct(iap.skuForCurrentPlatform)
          .onComplete(p => args.analytics.report(new AE_IAPPurchase(iap.analyticsId, p.isSome)));
      });

    void initBackButton() {
      // Back runs only on the frame Escape goes down, so holding the key goes back once per press.
      var wasDown = false;
      Observable.everyFrame.subscribeWhileAlive(args.canvas, _ => {
        var down = Input.GetKey(KeyCode.Escape);
        if (down && !wasDown) sc.back();
        wasDown = down;
      });
      // Without gamePrefabs or its backButton there is no button, and only Escape goes back.
      var prefab = args.gameData.gamePrefabs ? args.gameData.gamePrefabs.backButton : null;
      if (!prefab) return;
      var button = Object.Instantiate(prefab, args.canvas);
      button.gameObject.uiClick().subscribe(_ => sc.back());
      // The button is shown only on screens whose backButtonEnabled allows it for the game flavor.
      sc.active.subscribe(s => button.gameObject.SetActive(s.backButtonEnabled(args.flavor)));
    }
  }
}
