// Stand-in for the Unity engine's Random (seedable with InitState).
namespace UnityEngine {
  public static class Random {
    static System.Random rng = new System.Random();

    public static void InitState(int seed) => rng = new System.Random(seed);
    public static int seed { set => InitState(value); }

    public static float value => (float) rng.NextDouble();
    /// <summary>
    /// Never returns max, unlike Unity, whose float Range can return max itself.
    /// </summary>
    public static float Range(float min, float max) => min + (max - min) * (float) rng.NextDouble();
    public static int Range(int min, int max) => min >= max ? min : rng.Next(min, max);

    public static Vector2 insideUnitCircle {
      get {
        var a = rng.NextDouble() * 2 * System.Math.PI;
        var r = System.Math.Sqrt(rng.NextDouble());
        return new Vector2((float) (r * System.Math.Cos(a)), (float) (r * System.Math.Sin(a)));
      }
    }
  }
}
