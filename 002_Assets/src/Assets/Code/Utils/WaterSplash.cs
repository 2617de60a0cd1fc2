using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// The level's splash effects. smoke plays a pooled smoke effect at a position and returns it to
  /// the pool after smokeDuration; with no WaterSplash in the scene it does nothing.
  /// </summary>
  public class WaterSplash : MonoBehaviour {
    [SerializeField] PooledParticles smokePrefab;
    [SerializeField] float smokeDuration = 2;

    static WaterSplash instance;

    void Awake() => instance = this;

    public static void smoke(Vector3 position) {
      if (!instance || !instance.smokePrefab) return;
      var particles = ParticlePool.borrow(instance.smokePrefab);
      particles.value.transform.position = position;
      foreach (var ps in particles.value.GetComponentsInChildren<ParticleSystem>()) ps.Play();
      ASync.WithDelay(instance.smokeDuration, particles.Dispose, instance);
    }
  }
}
