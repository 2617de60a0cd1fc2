using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Marks a particle effect prefab that is lent from ParticlePool.
  /// </summary>
  public class PooledParticles : MonoBehaviour { }
}
