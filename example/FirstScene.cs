// The game's first scene, built in code as Unity would load it from the scene file: the start
// component with a DataForGameTypeFKR of two worlds of two cars and three levels each, blank
// placeholder art. The example program and the tests use it alike.
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Code;
using Assets.Code.Cars;
using Assets.Code.Currency;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.ObroVia.Components.MouseCursor;
using com.beltelor.ObroVia.Purchases;
using UnityEngine;
using UnityEngine.EventSystems;

public static class FirstScene {
  public static Canvas canvas { get; private set; }
  public static GameLoader loader { get; private set; }

  /// <summary>Points the three config layers at the config stand-in.</summary>
  public static void pointConfigsAt(string baseUrl) {
    GeneratedBuildInfo.customTestGameCommonConfig = F.some(new Url(baseUrl + "game-common.json"));
    GeneratedBuildInfo.customTestGameConfig = F.some(new Url(baseUrl + "game-fkrs.json"));
    GeneratedBuildInfo.customObroViaTestConfig = F.some(new Url(baseUrl + "obrovia.json"));
  }

  /// <summary>Sets a serialized field, private ones too, as the scene file would.</summary>
  static void set(object obj, string field, object value) {
    for (var t = obj.GetType(); t != null; t = t.BaseType) {
      var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      if (f != null) { f.SetValue(obj, value); return; }
    }
    throw new MissingFieldException(obj.GetType().Name, field);
  }

  static Sprite blankSprite() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));

  /// <summary>A prefab: an object under a kept inactive holder, so it runs nothing; instantiated copies of it are the live ones.</summary>
  static T prefab<T>(string name) where T : Component {
    var holder = new GameObject(name + " Prefab");
    holder.SetActive(false);
    UnityEngine.Object.DontDestroyOnLoad(holder);
    var go = new GameObject(name);
    go.transform.SetParent(holder.transform, false);
    return go.AddComponent<T>();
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
  static Car carPhysics() {
    var c = prefab<Car>("Car Physics");
    c.body = c.gameObject.AddComponent<Rigidbody2D>();
    Rigidbody2D wheel(string name, float x) {
      var w = new GameObject(name).AddComponent<Rigidbody2D>();
      w.transform.SetParent(c.transform, false);
      w.transform.localPosition = new Vector3(x, -1, 0);
      return w;
    }
    var left = wheel("Wheel Left", -1);
    set(c, "_leftWheel", left);
    set(c, "_rightWheel", wheel("Wheel Right", 1));
    left.gameObject.AddComponent<WheelJoint2D>().useMotor = true;
    return c;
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
    w.backgroundEither = new WorldBackgroundBinding();
    set(w.backgroundEither, "_a", blankSprite());
    w.backgroundMusic = new com.beltelor.ObroVia.unity_serialization.UnityOptionAudioClip();
    var music = AudioClip.Create($"music{index}", 44100 * 60, 1, 44100, false);
    set(w.backgroundMusic, "_isSome", true);
    set(w.backgroundMusic, "_value", music);
    w.terrain = ScriptableObject.CreateInstance<Ferr2DT_TerrainMaterial>();
    w.levelsFromBlocks = new WorldBinding.LevelsFromBlocksOpt();
    set(w, "_playerStartingHp", new com.beltelor.ObroVia.unity_serialization.UnityOptionInt());
    w.carPhysics = carPhysics();
    return w;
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

  public static void build() {
    // The menus stay while levels load; a level brings its own main camera.
    EngineHost.onLoadScene = name => Level.createMinimal();
    var camera = kept(new GameObject("Canvas Camera").AddComponent<Camera>());
    kept(new GameObject("EventSystem").AddComponent<EventSystem>());
    canvas = kept(new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>());
    var rt = (RectTransform) canvas.transform;
    rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
    rt.sizeDelta = new Vector2(Screen.width, Screen.height);

    var data = kept(new GameObject("Game Data").AddComponent<DataForGameTypeFKR>());
    data.worlds = new[] { world(1), world(2) };
    data.backgroundAudio = AudioClip.Create("music", 44100 * 60, 1, 44100, false);
    data.availableCarGroups = new[] { ScriptableObject.CreateInstance<CarsGroup>() };
    data.availableCarGroups[0].carList = new List<CarSprites>();
    data.gameIAPs = new GameIAPs();
    data.loadingStyle = new com.beltelor.LORVARELLib.Utilities.GraphicStyle();
    var currency = ScriptableObject.CreateInstance<CurrencyModule>();
    currency.buyCoins = new List<IAPWithAmountAndExtraAmount>();
    set(data, "_currencyModule", currency);

    var background = kept(new GameObject("Background").AddComponent<SpriteRenderer>());
    var terrain = kept(new GameObject("Menu Terrain").AddComponent<Ferr2DT_PathTerrain>());
    var audio = kept(new GameObject("Background Audio").AddComponent<AudioSource>());

    var loaderGo = new GameObject("Loader");
    UnityEngine.Object.DontDestroyOnLoad(loaderGo);
    loaderGo.SetActive(false);
    loader = loaderGo.AddComponent<GameLoader>();
    loader.gameData = data;
    loader.background = background;
    loader.menuTerrain = terrain;
    loader.backgroundAudio = audio;
    loader.canvasCamera = camera;
    loader.canvas = canvas;
    loader.audioTemplate = prefab<AudioBinding>("Audio Template");
    loader.mouseCursor = mouseCursor();
    // The profiler's bar of the longest physics step (PerformanceTest is internal to the game's assembly).
    new GameObject("Performance Test").AddComponent(typeof(GameLoader).Assembly.GetType("Assets.Code.Performance.PerformanceTest"));
    loaderGo.SetActive(true);
  }
}
