// The advanced game's part of the first scene (the example's --advanced): a DataForGameTypeAdvanced
// with one advanced world whose levels have goals, an AdvancedCar, the advanced play UI, the level
// map with the world's stars, the fuel refill timer and fog, and the level finished screen with the
// level's stars; blank placeholder art.
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Code;
using Assets.Code.Advanced;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Sounds;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Utilities;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static partial class FirstScene {
  /// <summary>The advanced game's data, whose game config is the stand-in's advanced one.</summary>
  static DataForGameTypeAdvanced advancedData() {
    var data = kept(new GameObject("Game Data").AddComponent<DataForGameTypeAdvanced>());
    data.refillFuel = iap("refill_fuel", "Refill fuel");
    foreach (var url in GeneratedBuildInfo.customTestGameConfig)
      GeneratedBuildInfo.customTestGameConfig = F.some(new Url(url.url.Substring(0, url.url.LastIndexOf('/') + 1) + "game-advanced.json"));
    return data;
  }

  static WorldBinding.Achievment goal(WorldBinding.AchievementType type, int value = 0) =>
    new WorldBinding.Achievment { type = type, value = value };

  /// <summary>The first world made advanced: goals on its three levels, the advanced car, play UI and level map.</summary>
  static WorldBinding advancedWorld() {
    var w = world(1);
    w.advancedMode = true;
    WorldBinding.LevelAchievments goals(int level, WorldBinding.Achievment first, WorldBinding.Achievment second) =>
      new WorldBinding.LevelAchievments {
        sceneRef = new RuntimeSceneRef { sceneName = w.getLevelLabel(new LevelNumber(level)) },
        achievement1 = first, achievement2 = second
      };
    set(w, "achievements", new List<WorldBinding.LevelAchievments> {
      goals(1, goal(WorldBinding.AchievementType.TIME, 30), goal(WorldBinding.AchievementType.BACKFLIPS, 2)),
      goals(2, goal(WorldBinding.AchievementType.FRONTFLIPS, 1), goal(WorldBinding.AchievementType.STAR)),
      goals(3, goal(WorldBinding.AchievementType.TIME, 20), goal(WorldBinding.AchievementType.BACKFLIPS, 1))
    });
    w.carPhysics = advancedCar();
    w.playUIPrefab = advancedPlayUI();
    w.levelSelectScreenPrefab = levelMap();
    w.finishScreenPrefab = advancedFinishScreen();
    return w;
  }

  /// <summary>A motorbike body with two wheels, the left one on a motor hinge.</summary>
  public static AdvancedCar advancedCar() => 
    carPhysics<AdvancedCar>("Advanced Car Physics", w => w.AddComponent<HingeJoint2D>().useMotor = true);

  static SoundInfo sound(string name) {
    var s = ScriptableObject.CreateInstance<SoundInfo>();
    s.clip = AudioClip.Create(name, 44100, 1, 44100, false);
    return s;
  }

  /// <summary>The advanced HUD: go and brake, tilt, the timer, the two goals, four small stars (the last for a perfect run).</summary>
  static AdvancedPlayUI advancedPlayUI() {
    var ui = asset(ScreenViews.panel("AdvancedPlayUI", null).AddComponent<AdvancedPlayUI>());
    var t = ui.transform;
    set(ui, "pauseButton", ScreenViews.button(t, "Pause", "Pause"));
    set(ui, "controllerImages", new Image[0]);
    set(ui, "tricksBindingOpt", new TricksBindingOption());
    var keys = ScreenViews.panel("KeyControls", t);
    var tiltControls = ScreenViews.panel("TiltControls", t);
    set(ui, "keyControlsParent", keys);
    set(ui, "tiltControlsParent", tiltControls);
    UIDownUp button(GameObject parent, string name) => ScreenViews.button(parent.transform, name, name).gameObject.AddComponent<UIDownUp>();
    set(ui, "rightButton", button(keys, "Go"));
    set(ui, "leftButton", button(keys, "Brake"));
    set(ui, "rightButton2", button(tiltControls, "Go2"));
    set(ui, "leftButton2", button(tiltControls, "Brake2"));
    tiltButtons(ui);
    set(ui, "tiltIndicator", (RectTransform) ScreenViews.panel("TiltIndicator", t).transform);
    set(ui, "perfectRun", ScreenViews.text(t, "PerfectRun", "Perfect run").gameObject);
    set(ui, "headCrashAnim", effect(t, "HeadCrash", "Head crash"));
    set(ui, "starFoundAnim", effect(t, "StarFound", "Star found"));
    set(ui, "timer", ScreenViews.text(t, "Timer", ""));
    var stars = new SmallStarBinding[4];
    for (var i = 0; i < stars.Length; i++) {
      stars[i] = add<SmallStarBinding>(t, i < 3 ? $"Star{i + 1}" : "PerfectStar");
      stars[i].activeStar = ScreenViews.text(stars[i].transform, "Won", i < 3 ? $"Star {i + 1}" : "Perfect star").gameObject;
    }
    set(ui, "stars", stars);
    var icons = ScriptableObject.CreateInstance<AchievementIcons>();
    icons.backFlip = icons.frontFlip = icons.star = icons.time = blankSprite();
    AchievementInfoBinding achievement(string name) {
      var a = add<AchievementInfoBinding>(t, name);
      a.text = ScreenViews.text(a.transform, "Progress", "");
      a.checkActive = ScreenViews.text(a.transform, "Check", $"{name} met").gameObject;
      a.icon = add<Image>(a.transform, "Icon");
      a.icons = icons;
      return a;
    }
    set(ui, "achievement1", achievement("Goal1"));
    set(ui, "achievement2", achievement("Goal2"));
    set(ui, "headHitFirst", sound("head hit"));
    set(ui, "starCollectSound", sound("star"));
    set(ui, "headHitOther", new SoundInfoOption());
    return ui;
  }

  /// <summary>The advanced level finished screen: home, restart and next, the level's four stars (each grows from nothing with its particles), the time.</summary>
  static LevelFinishedScreenAdvanced advancedFinishScreen() {
    var s = asset(ScreenViews.panel("LevelFinishedScreenAdvanced", null).AddComponent<LevelFinishedScreenAdvanced>());
    var t = s.transform;
    set(s, "title", ScreenViews.text(t, "Title", ""));
    foreach (var (n, label) in new[] {("home", "Home"), ("_restart", "Restart"), ("_next", "Next")})
      set(s, n, ScreenViews.button(t, n, label));
    foreach (var n in new[] {"star1", "star2", "star3", "specialStar"}) {
      var star = add<StarWithParticlesBinding>(t, n);
      star.transform.localScale = Vector3.zero;
      star.animation = star.gameObject.AddComponent<DOTweenAnimation>();
      star.animation.animationType = DOTweenAnimationType.Scale;
      star.animation.endValueV3 = Vector3.one;
      star.animation.autoPlay = false;
      star.particles = star.gameObject.AddComponent<ParticleSystem>();
      set(s, n, star);
    }
    set(s, "time", ScreenViews.text(t, "Time", ""));
    return s;
  }

  /// <summary>A component of the game's own (internal) type, added as the scene file would.</summary>
  static Component addInternal(Transform parent, string name, string type) =>
    ScreenViews.panel(name, parent).AddComponent(typeof(GameLoader).Assembly.GetType("Assets.Code.Screens.ScreenElements." + type));

  /// <summary>The level map: the world's star total, the fuel refill timer, and fog over the levels not yet reached.</summary>
  static LevelSelectScreen levelMap() {
    var s = asset(LevelSelectScreen.create(null, 3));
    var t = s.transform;
    var total = addInternal(t, "TotalStars", "WorldTotalStars");
    ScreenViews.text(total.transform, "Label", "World's stars:");
    set(total, "text", ScreenViews.text(total.transform, "Stars", ""));
    var refill = addInternal(t, "Refill", "RefillTimer");
    set(refill, "prefix", "Fuel in ");
    set(refill, "timer", ScreenViews.text(refill.transform, "Timer", ""));
    var fog = addInternal(t, "Fog", "AdvancedMapFog");
    var blockType = fog.GetType().GetNestedType("FogBlockData", BindingFlags.NonPublic);
    var block = Activator.CreateInstance(blockType, true);
    set(block, "go", ScreenViews.text(fog.transform, "Clouds", "Fog over levels 2-3").gameObject);
    set(block, "minLevel", 0);
    set(block, "maxLevel", 0);
    set(block, "scrollWidth", 1000);
    var blocks = Array.CreateInstance(blockType, 1);
    blocks.SetValue(block, 0);
    set(fog, "blockDatas", blocks);
    set(fog, "scrollContent", (RectTransform) ScreenViews.panel("Scroll", fog.transform).transform);
    return s;
  }
}
