// Stand-in for the Unity engine's Time, driven by the host (EngineHost.frame), not by the wall clock.
namespace UnityEngine {
  public static class Time {
    internal static double timeD, fixedTimeD, unscaledTimeD;
    // Real time spent beyond the frames' own: the physics steps', as measured (plus EngineHost.physicsStepRealtime).
    internal static double extraRealtimeD;
    internal static bool inFixedStep;
    static float _deltaTime, _unscaledDeltaTime;

    public static float time => (float) (inFixedStep ? fixedTimeD : timeD);
    public static float deltaTime => inFixedStep ? fixedDeltaTime : _deltaTime;
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static float fixedTime => (float) fixedTimeD;
    public static float unscaledTime => (float) unscaledTimeD;
    public static float unscaledDeltaTime => _unscaledDeltaTime;
    public static float realtimeSinceStartup => (float) (unscaledTimeD + extraRealtimeD);
    public static float timeScale { get; set; } = 1f;
    public static int frameCount { get; private set; }

    internal static void beginFrame(float dt) {
      frameCount++;
      _unscaledDeltaTime = dt;
      unscaledTimeD += dt;
      _deltaTime = Mathf.Min(dt, 1f / 3f) * timeScale;
      timeD += _deltaTime;
    }

    internal static void reset() {
      timeD = fixedTimeD = unscaledTimeD = extraRealtimeD = 0;
      _deltaTime = _unscaledDeltaTime = 0;
      inFixedStep = false;
      fixedDeltaTime = 0.02f;
      timeScale = 1f;
      frameCount = 0;
    }
  }
}
