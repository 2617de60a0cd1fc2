/*
 * Per-game configuration edited in the inspector: worlds, cars, prefabs, audio, ads values and the
 * in-app purchases. allIAPs gathers every purchase into one sequence, each paired with a path
 * naming where it is set, from the fixed game IAPs plus world and car unlocks when IAPOptions
 * turns those on; subclasses can extend it. TryMoreGamesLORVARELModule holds two screen prefabs,
 * and its Init clones both and wraps them into screen objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using AdvancedInspector;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.MoreGames;
using Assets.Code.UI;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.validations;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using static com.beltelor.LORVARELLib.Utilities.ArrayUtils;

namespace Assets.Code.GameType {
  #region Main

  public class DataForGameType : MonoBehaviour, IMB_OnValidate {
    public enum DefaultCarsType {
      FIRST_WORLD_AND_ADDITIONAL, ADDITIONAL_ONLY
    }

    public Sprite loadingText;

    [Help(HelpType.None, "Outline Color is not used")]
    public GraphicStyle loadingStyle;
    
    public WorldBinding[] worlds;
    [JetBrains.Annotations.NotNull]
    public AudioClip backgroundAudio;

    [Group("Optional")]
    [SerializeField] private LogoUIBinding _logoUiPrefab;
    /// <summary>
    /// Empty option when no logo prefab is set, since the field is optional.
    /// </summary>
    public Option<LogoUIBinding> logoUiPrefab => F.opt(_logoUiPrefab);

    public GamePrefabs gamePrefabs;

    [NonEmpty]
    public CarsGroup[] availableCarGroups;

    [FormerlySerializedAs("iaps")]
    public GameIAPs gameIAPs;

    [FormerlySerializedAs("backgrounAudioVolume")]
    public float backgroundAudioVolume = 1.0f;
    public DefaultCarsType defaultCarsType;
    public TryMoreGamesLORVARELModule tryMoreGamesLORVARELModule;

    [FormerlySerializedAs("additionalDefaultCars")] [SerializeField]
    CarSprites[] _additionalDefaultCars;
    /// <summary>
    /// Read through ensureNotNull so callers are not handed a null array.
    /// </summary>
    public CarSprites[] additionalDefaultCars => _additionalDefaultCars.ensureNotNull();

    [SerializeField] GreedyGameValues _greedyGame;
    public GreedyGameValues greedyGame => _greedyGame;

    /// <summary>
    /// Forwards validation to the IAP group so each of its purchases validates itself whenever the
    /// component changes in the editor.
    /// </summary>
    public void OnValidate() {
      gameIAPs.OnValidate();
    }

    /// <summary>
    /// Labels follow the fields: world 2 gives "worlds[2]", car 1 of group 0 gives
    /// "availableCarGroups[0].carList[1]". World entries come only with useUnlockWorld, car entries
    /// only with useUnlockCar.
    /// </summary>
    public virtual IEnumerable<UnvalidatedIAP> allIAPs() {
      return gameIAPs.all
        .Concat(IAPOptions.useUnlockWorld
          ? worlds.Select((w, idx) =>
              new UnvalidatedIAP($"{nameof(worlds)}[{idx}]", w.iapData))
          : Enumerable.Empty<UnvalidatedIAP>()
        )
        .Concat(IAPOptions.useUnlockCar
          ? availableCarGroups.SelectMany((group, id) =>
              group.carList.Select((c, idx) =>
                new UnvalidatedIAP(
                  $"{nameof(availableCarGroups)}[{id}].{nameof(CarsGroup.carList)}[{idx}]", 
                  c.iapData
                )
              )
            )
          : Enumerable.Empty<UnvalidatedIAP>()
        );
    }
  }
  
  public class DataForGameTypeAdvanced : DataForGameType {
    public IAP refillFuel;

    /// <summary>
    /// Appends the fuel refill purchase, labelled "DataForGameTypeAdvanced.refillFuel", after the
    /// base list.
    /// </summary>
    public override IEnumerable<UnvalidatedIAP> allIAPs() =>
      base.allIAPs().Concat(new UnvalidatedIAP(
        $"{nameof(DataForGameTypeAdvanced)}.{nameof(refillFuel)}",
        refillFuel
      ));
  }
  
  public class DataForGameTypePony : DataForGameType {
    public PonyCustomizeScreen ponyScreenPrefab;
  }
  #endregion

  [Serializable, AdvancedInspector.AdvancedInspector(true)]
  public class GameIAPs : IMB_OnValidate {
    /// <summary>
    /// Prices are in euro cents, so 149 is 1.49 euros.
    /// </summary>
    public IAP noAds = new IAP {
      androidSku = "no_ads",
      defaultLanguageListing = new IAPListing { title = "Turn Ads Off - Forever!" },
      priceEuroCents = 149
    };
    public IAP fullGame = new IAP {
      androidSku = "all_content",
      defaultLanguageListing = new IAPListing { title = "Unlock All Content - Full Game Experience!" },
      priceEuroCents = 599
    };

    /// <summary>
    /// Builds a new array on every read, so the pairs always reflect the current field values.
    /// </summary>
    public UnvalidatedIAP[] all => new[] {
      new UnvalidatedIAP($"{nameof(GameIAPs)}.{nameof(noAds)}", noAds),
      new UnvalidatedIAP($"{nameof(GameIAPs)}.{nameof(fullGame)}", fullGame)
    };

    public void OnValidate() {
      foreach (var unvalidatedIAP in all) unvalidatedIAP.iap.onValidate();
    }
  }
  
  public class GamePrefabs : MonoBehaviour {
    public RectTransform backButton;
    public DialogBinding dialogPrefab;
    public PausePanelBinding pausePrefab;
    /// <summary>
    /// Default camera position for menus, 20 units back along z.
    /// </summary>
    public Vector3 menuCameraPosition = new Vector3(0f, 0f, -20f);
  }

  [AdvancedInspector.AdvancedInspector(true)]
  [CreateAssetMenu(menuName = "Build/More Games Module")]
  public class TryMoreGamesLORVARELModule : ScriptableObject {
    [SerializeField] LORVARELMoreGamesScreen moreGamesScreen;
    [SerializeField] FinishedAllLevelsScreen finishedAllLevelsScreen;

    /// <summary>
    /// Builds screen instances from the module's prefabs; each Init clones the prefabs, so separate
    /// Inits do not share screen objects.
    /// </summary>
    public class Init {
      public readonly FinishedAllLevelsScreen.Init finishedAllLevels;
      public readonly LORVARELMoreGamesScreen.InitBase moreGamesScreen;
      public readonly ImmutableList<IScreen> screens;

      public Init(
        TryMoreGamesLORVARELModule prefab, CyteRo analytics, IDelayedInitSubsystem<TLPXPromoConfig> lorvarelXPromoConfig,
        com.beltelor.LORVARELLib.Reactive.IObserver<ScreenEvent> eventStream, Camera canvasCamera, IRxVal<ScreenPosition> mouse
      ) {
        finishedAllLevels = new FinishedAllLevelsScreen.Init(
          prefab.finishedAllLevelsScreen.clone(), eventStream
        );
        moreGamesScreen = new LORVARELMoreGamesScreen.InitBase(
          prefab.moreGamesScreen.clone(), analytics, lorvarelXPromoConfig, eventStream, canvasCamera, mouse
        );
        // Both screens go into one list in this order, finished-all-levels first.
        screens = ImmutableList.Create<IScreen>(finishedAllLevels, moreGamesScreen);
      }
    }
  }
}
