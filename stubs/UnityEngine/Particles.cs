// Stand-in for the Unity engine's ParticleSystem as data: playing state, emission and start values; no particles.
namespace UnityEngine {
  public class ParticleSystem : Component {
    bool emissionEnabled = true;
    MinMaxCurve emissionRate = new MinMaxCurve(10);

    public bool isPlaying { get; private set; }
    public float startSpeed { get; set; } = 5;
    // Radians.
    public float startRotation { get; set; }
    public EmissionModule emission => new EmissionModule(this);

    // Like Unity, the calls act on the child systems too.
    public void Play(bool withChildren = true) {
      foreach (var ps in systems(withChildren)) ps.isPlaying = true;
    }
    public void Stop(bool withChildren = true) {
      foreach (var ps in systems(withChildren)) ps.isPlaying = false;
    }
    // There are no live particles to clear.
    public void Clear(bool withChildren = true) { }

    ParticleSystem[] systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

    // A handle on its system, like Unity's modules: setting a copy changes the system.
    public struct EmissionModule {
      readonly ParticleSystem system;
      internal EmissionModule(ParticleSystem system) { this.system = system; }

      public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
      public MinMaxCurve rate { get => system.emissionRate; set => system.emissionRate = value; }
    }

    public struct MinMaxCurve {
      public float constantMax { get; set; }
      public MinMaxCurve(float constant) { constantMax = constant; }
    }
  }
}
