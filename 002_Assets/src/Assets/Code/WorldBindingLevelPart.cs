/*
 * A ScriptableObject asset that stores per-level sound, particle and asset-swap settings as plain
 * serialized data, with AdvancedInspector attributes arranging them into groups. The
 * useSoundEffectPlayerDistance toggle is tied to soundDistanceCurve and soundMaxDistance through a
 * private property that their Inspect attributes name. Asset-swap data is held in string-keyed
 * dictionaries whose values are wrapped arrays.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Sounds;
using AdvancedInspector;
using com.beltelor.ObroVia.unity_serialization;
using UnityEngine;
using UnityEngine.Audio;
using Object = UnityEngine.Object;
using JetBrains.Annotations;

namespace Assets.Code {
  [AdvancedInspector(true)]
  public class WorldBindingLevelPart : ScriptableObject {
    const string GROUP_SOUNDS = "Sounds";
    const string GROUP_PARTICLES = "Particles";
    const string GROUP_BATCH_ADD = "Batch add to levels";
    const string GROUP_ASSET_SWAP = "Asset swap";
    
    /// <summary>
    /// Closed, non-generic subclasses give Unity's serializer a concrete type for each string-keyed
    /// dictionary, one per asset kind.
    /// </summary>
    [Serializable]
    public class SpriteArrayDictionary : UDictionary<string, SpriteArray> {}
    [Serializable]
    public class PrefabArrayDictionary : UDictionary<string, PrefabArray> {}
    [Serializable]
    public class Ferr2DMatArrayDictionary : UDictionary<string, Ferr2DMatArray> {}
    [Serializable]
    public class SoundInfoArrayDictionary : UDictionary<string, SoundInfoArray> {}

    [Group(GROUP_SOUNDS, Description = "All sounds are optional")]
    public SoundInfo customCoinSound;
    [Group(GROUP_SOUNDS)]
    public SoundInfo carShakeSound;
    [Group(GROUP_SOUNDS)]
    public SoundInfo finishSound;
    [Group(GROUP_SOUNDS)]
    public bool useSoundEffectPlayerDistance;
    /// <summary>
    /// Its Inspect attribute names useSoundEffectDistance, which mirrors
    /// useSoundEffectPlayerDistance above.
    /// </summary>
    [Group(GROUP_SOUNDS), Inspect("useSoundEffectDistance")]
    public AnimationCurve soundDistanceCurve;
    [Group(GROUP_SOUNDS)]
    public AudioMixerGroup carAudioGroup;

    /// <summary>
    /// Initialized inline so a new asset never starts with a null dictionary; each key maps to an
    /// array of alternatives.
    /// </summary>
    [Group(GROUP_ASSET_SWAP), Expandable(AlwaysExpanded = true)]
    public SpriteArrayDictionary assetSwapSprites = new SpriteArrayDictionary();
    [Group(GROUP_ASSET_SWAP), Expandable(AlwaysExpanded = true)]
    public PrefabArrayDictionary assetSwapPrefabs = new PrefabArrayDictionary();
    [Group(GROUP_ASSET_SWAP), Expandable(AlwaysExpanded = true)]
    public Ferr2DMatArrayDictionary assetSwapFerrMat = new Ferr2DMatArrayDictionary();
    [Group(GROUP_ASSET_SWAP), Expandable(AlwaysExpanded = true)]
    public SoundInfoArrayDictionary assetSwapSoundInfo = new SoundInfoArrayDictionary();

    bool useSoundEffectDistance => useSoundEffectPlayerDistance;

    /// <summary>
    /// Each entry pairs a sprite with a one-shot SoundInfo, whereas driveSoundData pairs sprites
    /// with a ContinuousSoundInfo.
    /// </summary>
    [Group(GROUP_SOUNDS)]
    public List<HitSoundData> hitSoundData = new List<HitSoundData>();
    
    [Group(GROUP_SOUNDS)]
    public List<DriveSoundData> driveSoundData = new List<DriveSoundData>();

    [Group(GROUP_SOUNDS), Inspect("useSoundEffectDistance")]
    public float soundMaxDistance = 50.0f;

    [Group(GROUP_PARTICLES)] public List<SplashParticleData> splashParticles = new List<SplashParticleData>();
    
    [Serializable, Expandable]
    public class HitSoundData {
      public Sprite sprite;
      public SoundInfo sound;
    }
    
    [Serializable, Expandable]
    public class DriveSoundData {
      public Sprite sprite;
      public ContinuousSoundInfo sound;
    }
    
    [Serializable, Expandable]
    public class SplashParticleData {
      [TextField(TextFieldType.Tag)]
      public string tag;
      public GameObject particle;
      public float emitCountMultiplier = 1.0f;
    }

    /// <summary>
    /// Arrays are wrapped in structs because Unity cannot serialize a nested collection directly.
    /// </summary>
    [Serializable]
    public struct SpriteArray {
      /// <summary>
      /// The JetBrains NotNull attribute only informs static analysis and does not stop a null
      /// array at runtime.
      /// </summary>
      [JetBrains.Annotations.NotNull, Collection(AlwaysExpanded = true)]
      public Sprite[] array; 
    }

    [Serializable]
    public struct PrefabArray {
      [JetBrains.Annotations.NotNull, Collection(AlwaysExpanded = true)]
      public GameObject[] array; 
    }
    [Serializable]
    public struct Ferr2DMatArray {
      [JetBrains.Annotations.NotNull, Collection(AlwaysExpanded = true)]
      public Ferr2DT_TerrainMaterial[] array; 
    }
    [Serializable]
    public struct SoundInfoArray {
      [JetBrains.Annotations.NotNull, Collection(AlwaysExpanded = true)]
      public SoundInfo[] array; 
    }
  }
}
