using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.unity_serialization;
using JetBrains.Annotations;
using Assets.Code.Daily;
using Assets.Code.Models;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.PlayUI;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Serialization;
using F = com.beltelor.LORVARELLib.Functional.F;

namespace Assets.Code {
  // Main configuration of the world
  [AdvancedInspector(true)]
  public class WorldBinding : MonoBehaviour, IMB_OnValidate {
    [Serializable]
    public class LevelsFromBlocksOpt : UnityOption<LevelsFromBlocks> {}
    
    [Serializable]
    public class LevelFromBlocks {
      [ExpandableAttribute(AlwaysExpanded = true)]
      [Collection(AlwaysExpanded = true)]
      public BlockData[] blocks;

      LevelFromBlocks() {}
      public LevelFromBlocks(BlockData[] blocks) { this.blocks = blocks; }
 
       [Serializable]
       public class BlockData {
         [ExpandableAttribute(AlwaysExpanded = true)]
         public RuntimeSceneRef scene;
         public Vector2 offset;
  
         BlockData() {}
         public BlockData(RuntimeSceneRef scene, Vector2 offset = default(Vector2)) {
           this.scene = scene;
           this.offset = offset;
         }
       }
    }
    
    [Serializable]
    public class LevelsFromBlocks {
      public RuntimeSceneRef worldDataScene; // Where these level are defined.
      [Collection(AlwaysExpanded = true)]
      public LevelFromBlocks[] levels;
    }
    
    const string GROUP_SOUNDS = "Sounds";
    
    [SerializeField]
    [Inspect(InspectorLevel.Advanced)]
    [HelpAttribute(HelpType.Error, "This should never be changed after first release.")]
    string _prefix; // For example, DESERT or ORIG
    [ReadOnly]
    [Inspect]
    [HelpAttribute(HelpType.Info, "Prefix can be edited in advanced mode.\nIt is used in Batch offers, analytics and playerPrefs.")]
    public string prefix { get { return _prefix; }}
    
    bool customSceneNameEnabled { get { return useCustomSceneName; } }
    [SerializeField] bool useCustomSceneName;
    [SerializeField]
    [Inspect("customSceneNameEnabled")]
    string _sceneName; // For example, DESERT or ORIG
    [ReadOnly]
    [Inspect]
    public string sceneName { get { return useCustomSceneName ? _sceneName : prefix; } }
    
    [SerializeField] bool useTiltControlsColor = true;
    public bool tiltControlsColorsBeingUsed { get { return useTiltControlsColor; } }
    [SerializeField]
    [Inspect("tiltControlsColorsBeingUsed")]
    public Color tiltControlsColor;

    public Color backgroundImageColorInMenu = Color.white;

    [SerializeField, NotNull]
    NotificationTextsLists localNotificationTexts;

    public UnityOptionGraphicStyle tricksGraphicStyleOpt;
    public LevelFinishedScreenBase finishScreenPrefab;
    public WorldBackgroundBinding backgroundEither;
    public LevelSelectScreen levelSelectScreenPrefab;
    public CarSelectScreenBase carSelectScreenPrefab;
    public PlayUI playUIPrefab;
    public LevelsFromBlocksOpt levelsFromBlocks;

    public Sprite levelButtonImage;
    public Sprite worldButton;
    public Sprite playIcon;
    public Sprite optionalPlayIconWorldSelect;
    public Sprite worldSelectPlayIcon { get {
      // Uses Unity's object truthiness, so a missing or destroyed sprite falls back to playIcon.
      return optionalPlayIconWorldSelect ? optionalPlayIconWorldSelect : playIcon;
    } }
    public Sprite lockIcon;
    [UnityEngine.Header("Optional")]
    public Sprite lockIconLevelSelect;
    
    [SerializeField]
    [Range(1, 12)]
    int unlockedCars = 4;
    public int UnlockedCarsInWorld {
      get { return unlockedCars; }
    }

    public Ferr2DT_TerrainMaterial terrain;
    /// <summary>
    /// Lets data saved under the old field name still load into this field; removing the attribute
    /// loses those values.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAsAttribute("worldTextStyle")]
    public GraphicStyle worldButtonTextStyle;
    [FormerlySerializedAs("levelFinishStyle")]
    public GraphicStyle levelFinishTopStyle;
    [FormerlySerializedAs("levelButtonStyle")]
    [FormerlySerializedAs("levelButtonMiddleStyle")]
    public GraphicStyle levelFinishMiddleStyle;
    [UnityEngine.Serialization.FormerlySerializedAsAttribute("lockColor")]
    public Color worldButtonLockEffectColor;
    [FormerlySerializedAs("LBTextStyle")]
    [FormerlySerializedAs("LevelNumberStyle")]
    public GraphicStyle levelNumberStyle;

    public CarSprites[] cars;
    public WorldCarType[] carSpriteTypes;
    
    [FormerlySerializedAs("customCar")]
    public BaseCar carPhysics;
    public Vector3 cameraOffset { get { return _cameraOffset; } }
    [SerializeField] Vector3 _cameraOffset = new Vector3(7, 0, 0);
    public float carZ = 0f;
    public float gravity = -15f;

    #region sounds

    [Group(GROUP_SOUNDS)]
    public AudioMixerGroup backgroundAudioGroup;
    
    [SerializeField]
    [Group(GROUP_SOUNDS)]
    AudioMixerSnapshot _defaultAMSnapshot;
    public Option<AudioMixerSnapshot> defaultAMSnapshot {
      get { return F.opt(_defaultAMSnapshot); }
    }

    [Group(GROUP_SOUNDS)]
    public UnityOptionAudioClip backgroundMusic;

    #endregion

    #region Achievements
    
    public enum AchievementType {
      TIME, STAR, BACKFLIPS, FRONTFLIPS
    }

    [Serializable]
    [AdvancedInspector(true)]
    public class Achievment {
      public AchievementType type;

      /// <summary>
      /// STAR achievements carry no count, so value is hidden in the inspector and left out of
      /// ToString.
      /// </summary>
      bool hasValue { get { return type != AchievementType.STAR; } }
      
      [Inspect("hasValue")]
      public int value;

      public override string ToString() {
        var valueStr = hasValue ? string.Format(": {0}", value) : "";
        return string.Format("[{0}{1}]", type, valueStr);
      }

      public string description() {
        // Only values above 1 are pluralised, so "Do 1 Backflip".
        var s = value > 1 ? "s" : "";
        switch (type) {
          case AchievementType.TIME: return string.Format(
            "Complete level in {0}", LevelFinishedScreenAdvanced.Init.timeFormat(value, false)
          );
          case AchievementType.STAR: return "Find special star";
          case AchievementType.BACKFLIPS: return string.Format("Do {0} Backflip{1}", value, s);
          case AchievementType.FRONTFLIPS: return string.Format("Do {0} Frontflip{1}", value, s);
          // Any type added to AchievementType needs a case here, or describing it throws.
          default: throw new ArgumentOutOfRangeException();
        }
      }
    }
    
    [System.Serializable]
    [Expandable(AlwaysExpanded = true)]
    public class LevelAchievments {
      /// <summary>
      /// Starts at -2, which is neither the -1 for an empty scene name nor a real level. Until
      /// init() runs, a lookup by level number never matches this entry.
      /// </summary>
      public LevelNumber levelNumber { get; set; } = new LevelNumber(-2);
      
      [DisplayAsParent]
      public RuntimeSceneRef sceneRef;
      [DisplayAsParent(false)]
      public Achievment achievement1 = new Achievment();
      [DisplayAsParent(false)]
      public Achievment achievement2 = new Achievment();

      public void init() { levelNumber = parseLevelNumber(); }

      LevelNumber parseLevelNumber() {
        // Takes the last space-separated word of the scene name as the level number, so "DESERT
        // Level 7" gives 7. An empty name gives -1. A last word that is not an integer makes
        // int.Parse throw.
        return new LevelNumber(
          sceneRef.sceneName.isEmpty() ? -1 : int.Parse(sceneRef.sceneName.Split(' ').Last())
        );
      }

      /// <summary>
      /// Parses the scene name again instead of reading levelNumber, so the output does not depend
      /// on init() having run.
      /// </summary>
      public override string ToString() {
        return string.Format("Level: [{0}], 1: {1}, 2: {2}", parseLevelNumber(), achievement1, achievement2);
      }
    }
    
    [Inspect]
    [UsedImplicitly]
    void inspectorPrintTitleToConsole() {
      // Reads iapData without a null check, so it needs an assigned IAP.
      Log.info(string.Format(
        "world: {0}, title: {1}", name, iapData.defaultLanguageListing.title
      ));
    }

    [Inspect("isAdvanced")] 
    [SerializeField]
    List<LevelAchievments> achievements;
    bool isAdvanced { get { return advancedMode; } }

    #endregion

    #region Level control
    
    public float initialCameraZoom = -28.3f;
    public float cameraSpeedZoom = .3f;
    public float cameraZoomChangeSpeed = 5;
    public float cameraMoveChangeSpeed = 100000;

    public float cameraFarClip = 1210;

    [SerializeField] int levelIndexOffset;
    
    [FormerlySerializedAs("numberOfLevels")]
    [SerializeField]
    int _numberOfLevels = 12;

    [SerializeField]
    [HelpAttribute(HelpType.Info, "If this is set, players have health in game.")] 
    UnityOptionInt _playerStartingHp;

    public int numberOfLevels {
      get {
        // When block levels are set, their count replaces the serialized _numberOfLevels.
        return levelsFromBlocks.value
          .map(levelFromBlocks => levelFromBlocks.levels.Length)
          .getOrElse(_numberOfLevels);
      }
    }

    #endregion
    
    #region Advanced

    public bool advancedMode;
    public bool alwaysUnlocked;
    
    #endregion

    public NotificationTexts notificationTexts { get {
      return localNotificationTexts.randomLocalNotificationText(
        "New world unlocked!", "Click on me and see it now."
      );
    } }

    public Option<uint> playerStartingHp { get {
      var hp = _playerStartingHp.value;
      if (hp.isDefined) {
        var value = hp.get;
        // A configured value below 1 is logged as an error and raised to 1. This keeps the cast to
        // uint from wrapping a negative number.
        if (value < 1) {
          if (Log.isError) Log.error(string.Format("{0} for {1} is less than 1!", "playerStartingHp", name));
          return 1u.some();
        }
        return ((uint) value).some();
      }
      // None means the world has no player health at all, which is different from a health of
      // zero.
      return F.none<uint>();
    } }

    public LevelAchievments getAchievements(LevelId levelId) {
      // A level with no matching entry logs a warning and gets a fresh LevelAchievments with
      // default achievements. Callers never receive null from here.
      // Entries are numbered by their scene names, which carry levelIndexOffset like the labels.
      var number = new LevelNumber(((LevelNumber) levelId).value + levelIndexOffset);
      return achievements.find(a => a.levelNumber == number).getOrElse(() => {
        if (Log.isWarn) Log.warn(string.Format("No achievements for {0}!", levelId));
        return new LevelAchievments();
      });
    }

    public string getLevelLabel(LevelNumber level) {
      // Adds levelIndexOffset to the shown number. With sceneName "DESERT", level 3 and offset 12,
      // the label is "DESERT Level 15".
      return string.Format("{0} Level {1}", sceneName, level.value + levelIndexOffset);
    }

    public List<string> getAllLevelLabels() {
      var res = new List<string>();
      // Levels are numbered from 1 up to numberOfLevels inclusive, and each label is built the way
      // parseLevelNumber reads it back.
      for (int l = 1; l <= numberOfLevels; l++) res.Add(getLevelLabel(new LevelNumber(l)));
      return res;
    }
    
    public IEnumerable<string> getAllSceneNames() {
      // With block levels, this returns every block scene plus the world data scene, with
      // duplicates removed because blocks can share scenes. Without block levels, the level labels
      // serve as the scene names.
      return levelsFromBlocks.value.map(lb =>
        lb.levels.SelectMany(l => l.blocks.Select(b => b.scene))
        .Concat(lb.worldDataScene)
        .Select(sceneRef => sceneRef.sceneName)
        .Distinct()
      ).getOrElse(getAllLevelLabels);
    }

    /// <summary>
    /// Achievement level numbers are parsed only in advanced mode. Otherwise every entry keeps -2,
    /// and getAchievements always falls back to an empty LevelAchievments.
    /// </summary>
    public void init() {
      if (isAdvanced) {
        foreach (var achievement in achievements) achievement.init();
      }
    }

    public void OnValidate() {
      iapData.onValidate();
      // Makes sure there is at least one slot, even a null one, whether the array is missing or
      // empty, so code that indexes the first entry does not go out of range.
      if ((carSpriteTypes?.Length ?? 0) == 0) {
        carSpriteTypes = new WorldCarType[1];
      }
    }

    public IAP iapData;
  }
}
