/*
 * Builds the game's car-skin and world models from game data, wraps each phase in a timing scope,
 * and derives a reactive flag for whether anything was ever purchased. The constructor runs in a
 * set order: car models, then a separate list of default-unlocked car models, then world models
 * that receive both lists, then world unlocks, the purchase flag and debug console commands.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars;
using Assets.Code.GamePlay;
using Assets.Code.Models;
using Assets.Code.UI;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using Code;

namespace Assets.Code.Init {
  public class ModelsInitPart {
    public readonly GamePrefs            gamePrefs = new GamePrefs();
    public readonly ImmutableArray<CarsSkinModel> cModels;
    public readonly ImmutableArray<WorldModel> wModels;
    public readonly IRxVal<bool>         somethingEverPurchased;

    /// <summary>
    /// Pairs one world's car types with its car sprites so that the world can be tested for type
    /// compatibility.
    /// </summary>
    public struct WorldCarData {
       public readonly WorldCarType[] carTypes;
       public readonly CarSprites[]   cars;

       public WorldCarData(WorldCarType[] carTypes, CarSprites[] cars) {
          this.carTypes = carTypes;
          this.cars = cars;
       }

       public WorldCarData(WorldBinding fromWorld) {
          carTypes = fromWorld.carSpriteTypes;
          cars = fromWorld.cars;
       }
    }

    public ModelsInitPart(
      GameType.DataForGameType gameData, IPrefStoredPurchaseProvider iab,
      IRxVal<bool> additionalSomethingEverPurchased, CyteRo analytics, ITiming timing
    ) {
      timing.openScope("car models");
      // Init car and world models.
      var worldCarTypes = gameData.worlds[0].carSpriteTypes;
      // Skip(1) leaves out the first world, because the other worlds are compared against its
      // types.
      var cBindings = getCompatibleCarsWithTypes(
        worldCarTypes, gameData.worlds.map(world => new WorldCarData(world)).Skip(1)
      );
      // Car-group cars come before compatible cars from later worlds, and Distinct drops repeats
      // as judged by CarsSkinModel equality.
      cModels = createCarModels(iab, gameData.availableCarGroups.SelectMany(group => group.carList).Concat(cBindings), timing);
      timing.closeScope();

      timing.openScope("unlock cars");
      // These models come from fresh CarsSkinModel.a calls rather than lookups in cModels.
      var unlockedCarSkinModels = new List<CarsSkinModel>();
      if (gameData.defaultCarsType == GameType.DataForGameType.DefaultCarsType.FIRST_WORLD_AND_ADDITIONAL) {
        // Every car of the first world joins the list. With 5 cars and UnlockedCarsInWorld of 2,
        // all 5 are added but only indices 0 and 1 are unlocked.
        for (var i = 0; i < gameData.worlds[0].cars.Length; i++) {
          var unlockedCarModel = CarsSkinModel.a(iab, gameData.worlds[0].cars[i]);
          // The first UnlockedCarsInWorld cars of the first world start unlocked.
          if (i < gameData.worlds[0].UnlockedCarsInWorld) unlockedCarModel.unlockTemporary();
          unlockedCarSkinModels.Add(unlockedCarModel);
        }
      }
      // Additional default cars are added and unlocked whatever defaultCarsType is.
      foreach (var carSprites in gameData.additionalDefaultCars) {
        var unlockedCarModel = CarsSkinModel.a(iab, carSprites);
        unlockedCarModel.unlockTemporary();
        unlockedCarSkinModels.Add(unlockedCarModel);
      }
      timing.closeScope();

      timing.openScope("world models");
      wModels = createWorldModels(iab, gameData.worlds, unlockedCarSkinModels.ToImmutableArray(), cModels, analytics, timing);
      timing.closeScope();

      timing.openScope("rest");
      // Unlock first world.
      wModels[0].unlockTemporary();
      foreach (var world in wModels) {
        // ALL_WORLDS_UNLOCKED unlocks every world, whatever each binding's alwaysUnlocked says.
        if (Defines.ALL_WORLDS_UNLOCKED || world.binding.alwaysUnlocked) {
          world.unlockTemporary();
        }
      }

      // True once any source is true: a car, a world, the no-ads purchase for the current
      // platform, or the flag passed in.
      somethingEverPurchased = RxVal.anyOf(
        cModels.Select(c => c.purchaseInfo.everBeenPurchased).Concat(
          wModels.Select(w => w.purchaseInfo.everBeenPurchased)
        ).Concat(
          iab.getPurchase(gameData.gameIAPs.noAds.skuForCurrentPlatform).everBeenPurchased
        ).Concat(additionalSomethingEverPurchased)
      );

      // This handler runs on each show of the console and registers the commands under "Unlock
      // stuff" each time.
      DConsole.instance.onShow += dc => {
        DConsoleRegistrar dcr = dc.registrarFor("Unlock stuff");
        dcr.register("Unlock all levels", () => {
          foreach (var world in wModels) world.levelsCompleted.value = world.binding.numberOfLevels;
        });
        dcr.register("Unlock all worlds", () => {
          foreach (var world in wModels) world.unlockPermanently();
        });
        dcr.register("Unlock all cars", () => {
          foreach (var cars in cModels) cars.unlockPermanently();
        });
      };
      timing.closeScope();
    }

    /// <summary>
    /// Select is lazy, so scopeIteration fires while ToImmutableArray enumerates, inside the scope
    /// the caller opened.
    /// </summary>
    static ImmutableArray<CarsSkinModel> createCarModels(
      IPrefStoredPurchaseProvider iab, IEnumerable<CarSprites> bindings, ITiming timing
    ) => bindings.Select(c => {
      timing.scopeIteration();
      return CarsSkinModel.a(iab, c);
    }).Distinct().ToImmutableArray();

    static ImmutableArray<WorldModel> createWorldModels(
      IPrefStoredPurchaseProvider iab, IEnumerable<WorldBinding> bindings,
      ImmutableArray<CarsSkinModel> unlockedCarSkinModels, ImmutableArray<CarsSkinModel> cModels,
      CyteRo analytics, ITiming timing
    ) => bindings.Select(w => {
      timing.scopeIteration();
      return new WorldModel(iab, w, unlockedCarSkinModels, cModels, analytics);
    }).ToImmutableArray();

    /// <summary>
    /// A world qualifies when the first world's types minus its types leave nothing. With
    /// first-world types {A, B}, a world with {A, B, C} adds all its cars, and one with {A} adds
    /// none.
    /// </summary>
    public static List<CarSprites> getCompatibleCarsWithTypes(IEnumerable<WorldCarType> firstWorldCarTypes, IEnumerable<WorldCarData> fromWorldCarData) => (
      from data in fromWorldCarData
      where !firstWorldCarTypes.Except(data.carTypes).Any()
      from car in data.cars
      select car
    ).ToList();
  }
}
