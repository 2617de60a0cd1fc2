using Assets.Code.Sounds;
using Assets.Code.Transformers;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.Cars.Projectiles {
  /**
   * Binding for car so errors are shown in the inspector. Contains sounds, seeking projectile and 
   * particles.
   */
  public class CarSeekingProjectileBinding : MonoBehaviour {
    [NotNull] public SoundInfoOption shootingSound;
    [NotNull] public Transform shotPosition;
    /// <summary>
    /// Keeps values serialized under the older name "particles".
    /// </summary>
    [NotNull, FormerlySerializedAs("particles")] public ParticleSystem particlesPrefab;
    [NotNull] public SeekingProjectileMovement projectilePrefab;
  }
}
