/*
 * Checks what the game's models derive from a hand-built game data object: which worlds and cars
 * start unlocked, how every purchasable item is listed with the field it came from, and how an
 * advanced world maps level ids to achievement entries. Each test first calls the data helper,
 * which resets the engine host and builds two worlds, writing their non-public settings by
 * reflection. It then constructs ModelsInitPart over that data with recording analytics and
 * asserts on the resulting models or on the worlds themselves.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using Assets.Code;
using Assets.Code.Cars;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using UnityEngine;
using Xunit;

public class ModelsTests {
  /// <summary>
  /// The first world gets carsInFirstWorld cars and the second exactly one. Every world receives
  /// the same unlockedCars count. Each car's Android SKU is its lowercased object name, so the
  /// second car of the first world gets "w0c1".
  /// </summary>
  static DataForGameTypeFKR data(int carsInFirstWorld, int unlockedCars) {
    EngineHost.reset();
    var d = new GameObject("data").AddComponent<DataForGameTypeFKR>();
    d.worlds = Enumerable.Range(0, 2).Select(w => {
      var world = new GameObject($"W{w}").AddComponent<WorldBinding>();
      typeof(WorldBinding).GetField("_prefix", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(world, $"W{w}");
      typeof(WorldBinding).GetField("unlockedCars", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(world, unlockedCars);
      world.iapData = new IAP { androidSku = $"world{w}" };
      world.cars = Enumerable.Range(0, w == 0 ? carsInFirstWorld : 1).Select(c => {
        var car = new GameObject($"W{w}C{c}").AddComponent<CarSprites>();
        car.iapData = new IAP { androidSku = car.name.ToLower() };
        return car;
      }).ToArray();
      return world;
    }).ToArray();
    d.availableCarGroups = new[] { ScriptableObject.CreateInstance<CarsGroup>() };
    typeof(DataForGameTypeFKR).GetField("_currencyModule", BindingFlags.Instance | BindingFlags.NonPublic)
      .SetValue(d, ScriptableObject.CreateInstance<Assets.Code.Currency.CurrencyModule>());
    return d;
  }

  [Fact]
  public void firstWorldAndItsFirstCarsStartUnlocked() {
    var d = data(carsInFirstWorld: 5, unlockedCars: 2);
    var iab = TLPIAB.create(new RecordingAnalytics(), TLPIAB.EditorInitData.instance, ImmutableArray<string>.Empty);
    var models = new ModelsInitPart(d, iab, RxVal.a(false), new RecordingAnalytics(), new Timing(Log.defaultLogger));
    // With five cars and an unlock count of two, only the first two cars are expected unlocked,
    // and only the first of the two worlds.
    Assert.Equal(new[] { true, true, false, false, false }, d.worlds[0].cars.Select(c => CarsSkinModel.a(iab, c).isUnlocked.value));
    Assert.Equal(new[] { true, false }, models.wModels.Select(w => w.isUnlocked.value));
    Assert.False(models.somethingEverPurchased.value);
  }

  [Fact]
  public void everyIAPIsListedWithTheFieldItCameFrom() {
    var d = data(carsInFirstWorld: 1, unlockedCars: 1);
    // The option is static, so the finally block restores it. While it is off, the list holds the
    // two game-wide purchases and one entry per world, with no car entries.
    IAPOptions.useUnlockCar = false;
    try {
      Assert.Equal(new[] { "GameIAPs.noAds", "GameIAPs.fullGame", "worlds[0]", "worlds[1]" }, d.allIAPs().Select(i => i.path));
    }
    finally { IAPOptions.useUnlockCar = true; }
  }

  [Fact]
  public void advancedWorldFindsTheAchievementsOfItsLevels() {
    var d = data(carsInFirstWorld: 1, unlockedCars: 1);
    d.worlds[0].advancedMode = true;
    typeof(WorldBinding).GetField("levelIndexOffset", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(d.worlds[0], 12);
    var level2 = new WorldBinding.LevelAchievments { sceneRef = new RuntimeSceneRef { sceneName = d.worlds[0].getLevelLabel(new LevelNumber(2)) } };
    typeof(WorldBinding).GetField("achievements", BindingFlags.Instance | BindingFlags.NonPublic)
      .SetValue(d.worlds[0], new System.Collections.Generic.List<WorldBinding.LevelAchievments> { level2 });
    // Constructed only for its effect on the worlds: afterwards level id 1 must resolve to the
    // entry whose scene name is the label of level number 2.
    new ModelsInitPart(d, new StubPurchases(), RxVal.a(false), new RecordingAnalytics(), new Timing(Log.defaultLogger));
    Assert.Same(level2, d.worlds[0].getAchievements(new LevelId(1)));
  }
}
