// The game's first scene, built in code as Unity would load it from the scene file: the start
// component with a DataForGameTypeFKR of two worlds of two cars and three levels each, blank
// placeholder art. The example program and the tests use it alike.
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Code;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars;
using Assets.Code.Currency;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.LevelFinish;
using Assets.Code.Screens.MoreGames;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using Code.events;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.ObroVia.Components.MouseCursor;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.unity_serialization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class FirstScene {
  public static Canvas canvas { get; private set; }
  public static GameLoader loader { get; private set; }

  /// <summary>Points the three config layers, the xpromo config and the Crunchy analytics at the config stand-in.</summary>
  public static void pointConfigsAt(string baseUrl) {
    GeneratedBuildInfo.customTestGameCommonConfig = F.some(new Url(baseUrl + "game-common.json"));
    GeneratedBuildInfo.customTestGameConfig = F.some(new Url(baseUrl + "game-fkrs.json"));
    GeneratedBuildInfo.customObroViaTestConfig = F.some(new Url(baseUrl + "obrovia.json"));
    GeneratedBuildInfo.customXPromoTestConfig = F.some(new Url(baseUrl + "xpromo.json"));
    GeneratedBuildInfo.customCrunchyUrl = F.some(new Url(baseUrl + "crunchy"));
  }

  /// <summary>Sets a serialized field, private ones too, as the scene file would.</summary>
  public static void set(object obj, string field, object value) {
    for (var t = obj.GetType(); t != null; t = t.BaseType) {
      var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      if (f != null) { f.SetValue(obj, value); return; }
    }
    throw new MissingFieldException(obj.GetType().Name, field);
  }

  static Sprite blankSprite() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));

  /// <summary>A prefab: an object under a kept inactive holder, so it runs nothing; instantiated copies of it are the live ones.</summary>
  static T prefab<T>(string name) where T : Component => asset(new GameObject(name).AddComponent<T>());

  static T asset<T>(T c) where T : Component {
    var holder = kept(new GameObject(c.name + " Prefab").transform);
    holder.gameObject.SetActive(false);
    c.transform.SetParent(holder, false);
    return c;
  }

  static IAP iap(string sku, string title) =>
    new IAP { androidSku = sku, defaultLanguageListing = new IAPListing { title = title }, priceEuroCents = 99 };

  static CarSprites car(string name) {
    var c = prefab<CarSprites>(name);
    c.types = new[] { WorldCarType.Car };
    c.iapData = iap(name.ToLowerInvariant(), name);
    return c;
  }

  /// <summary>A car body with two wheels, the left one on a motor joint.</summary>
  public static Car carPhysics() => carPhysics<Car>("Car Physics", w => w.AddComponent<WheelJoint2D>().useMotor = true);

  static C carPhysics<C>(string name, Action<GameObject> motorJoint) where C : BaseCarWithWheels {
    var c = prefab<C>(name);
    c.body = c.gameObject.AddComponent<Rigidbody2D>();
    Rigidbody2D wheel(string wheelName, float x) {
      var w = new GameObject(wheelName).AddComponent<Rigidbody2D>();
      w.transform.SetParent(c.transform, false);
      w.transform.localPosition = new Vector3(x, -1, 0);
      return w;
    }
    var left = wheel("Wheel Left", -1);
    set(c, "_leftWheel", left);
    set(c, "_rightWheel", wheel("Wheel Right", 1));
    motorJoint(left.gameObject);
    return c;
  }

  static void some<A>(UnityOption<A> option, A value) {
    set(option, "_isSome", true);
    set(option, "_value", value);
  }

  /// <summary>The play UI's left and right tilt buttons.</summary>
  static void tiltButtons(PlayUI ui) {
    var tilt = add<DualButtonModule>(ui.transform, "Tilt");
    foreach (var side in new[] {"left", "right"}) {
      var button = ScreenViews.button(tilt.transform, side == "left" ? "TiltLeft" : "TiltRight", side);
      set(tilt, side + "Button", button.gameObject.AddComponent<UIDownUp>());
      set(tilt, side + "Image", button.GetComponent<Image>());
    }
    var tiltOption = new DualButtonOption();
    some(tiltOption, tilt);
    set(ui, "tiltButtons", tiltOption);
  }

  /// <summary>A trick's effect: an icon and a text that animate, hidden until shown.</summary>
  static BackflipEffectBinding effect(Transform parent, string name, string label) {
    var b = add<BackflipEffectBinding>(parent, name);
    b.iconAnim = add<DOTweenAnimation>(b.transform, "Icon");
    b.textGraphic = ScreenViews.text(b.transform, "Text", label).gameObject.AddComponent<DOTweenAnimation>();
    b.gameObject.SetActive(false);
    return b;
  }

  /// <summary>The standard play UI with tilt buttons and the flip tricks it shows.</summary>
  static StandardPlayUI playUI() {
    var ui = asset(StandardPlayUI.create(null));
    tiltButtons(ui);
    var tricks = new TricksBinding { container = ScreenViews.panel("Tricks", ui.transform) };
    tricks.backFlipAnim = effect(tricks.container.transform, "Backflip", "Backflip");
    tricks.frontFlipAnim = effect(tricks.container.transform, "Frontflip", "Frontflip");
    tricks.wheelieAnim = add<DOTweenAnimation>(tricks.container.transform, "Wheelie");
    tricks.backFlipSound = tricks.frontFlipSound = ScriptableObject.CreateInstance<SoundInfo>();
    tricks.backFlipSound.clip = AudioClip.Create("flip", 44100, 1, 44100, false);
    var option = new TricksBindingOption();
    some(option, tricks);
    set(ui, "tricksBindingOpt", option);
    return ui;
  }

  static T kept<T>(T c) where T : Component {
    UnityEngine.Object.DontDestroyOnLoad(c.gameObject);
    return c;
  }

  static WorldBinding world(int index) {
    var w = prefab<WorldBinding>($"World{index}");
    set(w, "_prefix", $"WORLD{index}");
    set(w, "_numberOfLevels", 3);
    set(w, "localNotificationTexts", new Assets.Code.Daily.NotificationTextsLists());
    w.iapData = iap($"world_{index}", $"World {index}");
    w.cars = new[] { car($"Car{index}A"), car($"Car{index}B") };
    w.carSpriteTypes = new[] { WorldCarType.Car };
    w.carSelectScreenPrefab = CarSelectScreenFKR.create(4);
    // The second world's levels in grid pages of two.
    if (index == 2) {
      var levels = asset(LevelSelectScreen.createGrid(null));
      set(levels.GetComponentInChildren<Assets.Code.Screens.ScreenElements.LevelSelectPanelGrid>(true), "levelsPerScreen", 2);
      w.levelSelectScreenPrefab = levels;
    }
    w.backgroundEither = new WorldBackgroundBinding();
    // World 1's background is a sprite; world 2's a prefab whose events tell the play screen's coming and going.
    if (index == 1) set(w.backgroundEither, "_a", blankSprite());
    else {
      set(w.backgroundEither, "_isA", false);
      set(w.backgroundEither, "_b", backgroundPrefab(index));
    }
    w.backgroundMusic = new UnityOptionAudioClip();
    var music = AudioClip.Create($"music{index}", 44100 * 60, 1, 44100, false);
    some(w.backgroundMusic, music);
    w.terrain = ScriptableObject.CreateInstance<Ferr2DT_TerrainMaterial>();
    w.levelsFromBlocks = new WorldBinding.LevelsFromBlocksOpt();
    set(w, "_playerStartingHp", new UnityOptionInt());
    w.carPhysics = carPhysics();
    w.finishScreenPrefab = coinsScreen();
    w.playUIPrefab = playUI();
    some(w.tricksGraphicStyleOpt, new com.beltelor.LORVARELLib.Utilities.GraphicStyle());
    return w;
  }

  static GameObject backgroundPrefab(int index) {
    var b = prefab<BackgroundBinding>($"Background{index}");
    CodeEvent[] log(string message) {
      var l = b.gameObject.AddComponent<LogMessage>();
      l.Message = $"World{index} background: {message}";
      return new CodeEvent[] { l };
    }
    b.onPlayScreen = log("play");
    b.outOfPlayScreen = log("out of play");
    return b.gameObject;
  }

  static T add<T>(Transform parent, string name) where T : Component => ScreenViews.panel(name, parent).AddComponent<T>();

  /// <summary>The level finished screen with coins: the box to open, coins to tap, the rewarded ad's offer.</summary>
  public static LevelFinishedScreenWithCoins coinsScreen() {
    var go = ScreenViews.panel("LevelFinishedScreenWithCoins", null);
    go.SetActive(false);
    UnityEngine.Object.DontDestroyOnLoad(go);
    var s = go.AddComponent<LevelFinishedScreenWithCoins>();
    var t = go.transform;
    set(s, "title", ScreenViews.text(t, "Title", ""));
    foreach (var (n, label) in new[] {("home", "Home"), ("_restart", "Restart"), ("_next", "Next")})
      set(s, n, ScreenViews.button(t, n, label));
    var box = add<WinningsBox>(t, "WinningsBox");
    box.leftPileText = ScreenViews.text(box.transform, "Left", "");
    box.rigthPileText = ScreenViews.text(box.transform, "Right", "");
    var won = box.carButton = add<CarButtonWon>(box.transform, "Car");
    won.label = ScreenViews.text(won.transform, "CarName", "");
    won.image = add<Image>(won.transform, "CarImage");
    won.close = ScreenViews.button(won.transform, "CloseCar", "");
    won.play = ScreenViews.button(won.transform, "PlayCar", "");
    won.gameObject.SetActive(false);
    box.boxClosed = ScreenViews.panel("Closed", box.transform);
    set(s, "box", ScreenViews.button(box.boxClosed.transform, "box", "Open"));
    box.boxPopAnimation = add<DOTweenAnimation>(box.transform, "Pop");
    box.openingFlash = add<ParticleSystem>(box.transform, "Flash");
    box.openingFlashBang = add<ParticleSystem>(box.transform, "Bang");
    box.glitter = add<ParticleSystem>(box.transform, "Glitter");
    var clicker = box.coinsToClick = add<CoinClicker>(box.transform, "Coins");
    var pool = add<CoinsToClickPool>(box.transform, "Pool");
    var coin = kept(add<CoinToClick>(null, "Coin"));
    coin.gameObject.SetActive(false);
    coin.forMovingLocally = ScreenViews.panel("Moving", coin.transform).transform;
    set(pool, "coinPrefab", coin);
    set(clicker, "clickedCoinPool", pool);
    set(clicker, "coinLayer", clicker.transform);
    set(clicker, "spawnPoints", new List<Vector3> {Vector3.zero});
    var path = add<DOTweenPath>(box.transform, "Path");
    path.wps.Add(Vector3.one);
    set(clicker, "path", path);
    set(clicker, "_next", ScreenViews.button(clicker.transform, "NextCoins", ""));
    box.freeCoinsPopup = add<FreeCoinsPopup>(box.transform, "Popup");
    set(box.freeCoinsPopup, "_close", ScreenViews.button(box.freeCoinsPopup.transform, "Close", ""));
    set(box.freeCoinsPopup, "_watchAd", ScreenViews.button(box.freeCoinsPopup.transform, "Watch", ""));
    box.coinsToSpawn = 3;
    set(s, "winningsBox", box);
    set(s, "buttonDisable", add<UIEventsHack>(t, "Cover"));
    var watch = add<WatchIncentivizedAdButton>(t, "WatchAd");
    set(watch, "active", ScreenViews.panel("Ready", watch.transform));
    set(watch, "inactive", ScreenViews.panel("Waiting", watch.transform));
    set(watch, "countDown", ScreenViews.text(watch.transform, "CountDown", ""));
    set(s, "watchIncentivizedAdButton", watch);
    set(s, "coinPile", ScreenViews.panel("Pile", t));
    set(s, "coinAmount", ScreenViews.text(t, "CoinAmount", ""));
    return s;
  }

  /// <summary>The cursor a controller's stick moves, on a canvas of its own.</summary>
  static ControllerMouseCursor mouseCursor() {
    var c = kept(new GameObject("Mouse Cursor", typeof(RectTransform)).AddComponent<ControllerMouseCursor>());
    set(c, "canvas", c.gameObject.AddComponent<Canvas>());
    set(c, "cursorSpeed", ScriptableObject.CreateInstance<MouseCursorSpeedVariables>());
    var arrow = new GameObject("Cursor", typeof(RectTransform)).transform;
    // Drawn where the cursor starts: the screen's bottom left corner, on the screen-sized canvas.
    arrow.localPosition = new Vector3(-Screen.width / 2f, -Screen.height / 2f);
    set(c, "mouseCursorTransform", arrow);
    return c;
  }

  /// <summary>
  /// The pony screen: two items of each category in four colours (the second wing had for a rewarded
  /// video, the second accessory premium), and a pony with a slot for its body and each item.
  /// </summary>
  static PonyCustomizeScreen ponyScreen() {
    var items = new List<PonyCustomizeScreen.Item>();
    var skeleton = ScriptableObject.CreateInstance<Spine.Unity.SkeletonDataAsset>();
    skeleton.skeletonData.Slots.Add(new Spine.SlotData(Assets.Code.Pony.PonySkin.NAME_BODY) { AttachmentName = Assets.Code.Pony.PonySkin.NAME_BODY });
    foreach (var category in Assets.Code.Pony.PonySkin.allItemCategories) for (var i = 1; i <= 2; i++) {
      var name = $"{category}_{i}";
      items.Add(new PonyCustomizeScreen.Item { name = name, atlasRegion = name, lockType =
        name == "sparnas_2" ? Assets.Code.Pony.PonyItemButton.LockType.GET_FREE
        : name == "accessory_2" ? Assets.Code.Pony.PonyItemButton.LockType.GET_PREMIUM
        : Assets.Code.Pony.PonyItemButton.LockType.UNLOCKED });
      skeleton.skeletonData.Slots.Add(new Spine.SlotData(name) { AttachmentName = name });
    }
    var colors = new List<PonyCustomizeScreen.ColorTabData>();
    foreach (var c in new[] { Color.white, Color.red, Color.green, Color.blue })
      colors.Add(new PonyCustomizeScreen.ColorTabData { colorLight = c, colorDark = c * 0.5f, index = colors.Count });
    var s = PonyCustomizeScreen.create(canvas.transform, skeleton, items.ToArray(), colors);
    set(s.GetComponentInChildren<Assets.Code.Spine.SpineAtlasRenderer>(true), "atlasAsset", ScriptableObject.CreateInstance<Spine.Unity.AtlasAsset>());
    return s;
  }

  public static void build(bool pony = false, bool advanced = false) {
    // The menus stay while levels load; a level brings its own main camera.
    EngineHost.onLoadScene = name => Level.createMinimal();
    var camera = kept(new GameObject("Canvas Camera").AddComponent<Camera>());
    kept(new GameObject("EventSystem").AddComponent<EventSystem>());
    canvas = kept(new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>());
    var rt = (RectTransform) canvas.transform;
    rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
    rt.sizeDelta = new Vector2(Screen.width, Screen.height);

    // The FKR game's data, or with pony the pony game's, whose start leads to the pony screen, or the advanced game's.
    var data = advanced ? advancedData() : pony
      ? kept(new GameObject("Game Data").AddComponent<DataForGameTypePony>())
      : (DataForGameType) kept(new GameObject("Game Data").AddComponent<DataForGameTypeFKR>());
    if (data is DataForGameTypePony p) p.ponyScreenPrefab = ponyScreen();
    data.worlds = advanced ? new[] { advancedWorld() } : new[] { world(1), world(2) };
    data.backgroundAudio = AudioClip.Create("music", 44100 * 60, 1, 44100, false);
    data.availableCarGroups = new[] { ScriptableObject.CreateInstance<CarsGroup>() };
    // The cars on sale, as a designer lists them: every world's cars.
    data.availableCarGroups[0].carList = new List<CarSprites>();
    foreach (var w in data.worlds) data.availableCarGroups[0].carList.AddRange(w.cars);
    data.gameIAPs = new GameIAPs();
    data.loadingStyle = new com.beltelor.LORVARELLib.Utilities.GraphicStyle();
    var currency = ScriptableObject.CreateInstance<CurrencyModule>();
    currency.buyCoins = new List<IAPWithAmountAndExtraAmount>();
    if (data is DataForGameTypeFKR) set(data, "_currencyModule", currency);
    // The more-games module: the finished all levels and more-games screens.
    data.tryMoreGamesLORVARELModule = ScriptableObject.CreateInstance<TryMoreGamesLORVARELModule>();
    set(data.tryMoreGamesLORVARELModule, "moreGamesScreen", asset(LORVARELMoreGamesScreen.create(null)));
    set(data.tryMoreGamesLORVARELModule, "finishedAllLevelsScreen", asset(FinishedAllLevelsScreen.create(null)));

    // The menu's scenery stays while levels load; a world's background prefab is copied beside the background.
    var scenery = kept(new GameObject("Scenery").transform);
    var background = new GameObject("Background").AddComponent<SpriteRenderer>();
    background.transform.parent = scenery;
    var terrain = new GameObject("Menu Terrain").AddComponent<Ferr2DT_PathTerrain>();
    terrain.transform.parent = scenery;
    // GreedyGame's native ads: the game, its logo and billboard units, and a billboard in the scenery
    // that keeps its own picture while there is no campaign.
    var greedyGame = new GreedyGameValues();
    set(greedyGame, "_gameId", "example-game");
    set(greedyGame, "_mainLogoNativeUnitId", "logo-unit");
    set(greedyGame, "_billboardNativeUnitIds", new[] { "billboard-unit" });
    set(data, "_greedyGame", greedyGame);
    var billboard = new GameObject("Billboard").AddComponent<GreedyGameBillboard>();
    billboard.gameObject.AddComponent<SpriteRenderer>().sprite = blankSprite();
    set(billboard, "noFillMode", GreedyGameBillboard.NoFillMode.LeaveDefaultTexture);
    billboard.transform.parent = scenery;
    var audio = kept(new GameObject("Background Audio").AddComponent<AudioSource>());

    var loaderGo = new GameObject("Loader");
    UnityEngine.Object.DontDestroyOnLoad(loaderGo);
    loaderGo.SetActive(false);
    loader = loaderGo.AddComponent<GameLoader>();
    loader.gameData = data;
    loader.background = background;
    loader.menuTerrain = terrain;
    loader.backgroundAudio = audio;
    loader.chainBackgroundPlayer = kept(new GameObject("Background Chain").AddComponent<ChainBackgroundPlayer>());
    loader.chainBackgroundAudio = ScriptableObject.CreateInstance<ChainBackgroundAudio>();
    loader.chainBackgroundAudio.chain = new[] {
      AudioClip.Create("chain1", 44100 * 30, 1, 44100, false), AudioClip.Create("chain2", 44100 * 30, 1, 44100, false)
    };
    loader.canvasCamera = camera;
    loader.canvas = canvas;
    loader.audioTemplate = prefab<AudioBinding>("Audio Template");
    loader.audioTemplate.audioSource = loader.audioTemplate.gameObject.AddComponent<AudioSource>();
    loader.mouseCursor = mouseCursor();
    // The profiler's bar of the longest physics step (PerformanceTest is internal to the game's assembly).
    new GameObject("Performance Test").AddComponent(typeof(GameLoader).Assembly.GetType("Assets.Code.Performance.PerformanceTest"));
    loaderGo.SetActive(true);
  }
}
