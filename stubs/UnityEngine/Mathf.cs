// Stand-in for the Unity engine's Mathf (float math helpers, Perlin noise).
using System;

namespace UnityEngine {
  public static class Mathf {
    public const float PI = (float) Math.PI;
    public const float Infinity = float.PositiveInfinity;
    public const float NegativeInfinity = float.NegativeInfinity;
    public const float Deg2Rad = PI / 180f;
    public const float Rad2Deg = 180f / PI;
    public static readonly float Epsilon = float.Epsilon;

    public static float Sin(float f) => (float) Math.Sin(f);
    public static float Cos(float f) => (float) Math.Cos(f);
    public static float Tan(float f) => (float) Math.Tan(f);
    public static float Asin(float f) => (float) Math.Asin(f);
    public static float Acos(float f) => (float) Math.Acos(f);
    public static float Atan(float f) => (float) Math.Atan(f);
    public static float Atan2(float y, float x) => (float) Math.Atan2(y, x);
    public static float Sqrt(float f) => (float) Math.Sqrt(f);
    public static float Abs(float f) => Math.Abs(f);
    public static int Abs(int i) => Math.Abs(i);
    public static float Min(float a, float b) => a < b ? a : b;
    /// <summary>
    /// With no values this throws IndexOutOfRangeException at values[0], unlike Unity, which
    /// returns 0 for an empty list; Max below does the same.
    /// </summary>
    public static float Min(params float[] values) { var m = values[0]; foreach (var v in values) if (v < m) m = v; return m; }
    public static int Min(int a, int b) => a < b ? a : b;
    public static float Max(float a, float b) => a > b ? a : b;
    public static float Max(params float[] values) { var m = values[0]; foreach (var v in values) if (v > m) m = v; return m; }
    public static int Max(int a, int b) => a > b ? a : b;
    public static float Pow(float f, float p) => (float) Math.Pow(f, p);
    public static float Exp(float power) => (float) Math.Exp(power);
    public static float Log(float f) => (float) Math.Log(f);
    public static float Log10(float f) => (float) Math.Log10(f);
    public static float Ceil(float f) => (float) Math.Ceiling(f);
    public static float Floor(float f) => (float) Math.Floor(f);
    public static float Round(float f) => (float) Math.Round(f);
    public static int CeilToInt(float f) => (int) Math.Ceiling(f);
    public static int FloorToInt(float f) => (int) Math.Floor(f);
    public static int RoundToInt(float f) => (int) Math.Round(f);
    public static float Sign(float f) => f >= 0f ? 1f : -1f;
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    public static float Clamp01(float value) => Clamp(value, 0f, 1f);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
    public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;
    public static float MoveTowards(float current, float target, float maxDelta) =>
      Math.Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
    public static float SmoothStep(float from, float to, float t) {
      t = Clamp01(t);
      t = -2f * t * t * t + 3f * t * t;
      return to * t + from * (1f - t);
    }
    public static bool Approximately(float a, float b) =>
      Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);
    public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);
    public static float PingPong(float t, float length) { t = Repeat(t, length * 2f); return length - Math.Abs(t - length); }
    public static float DeltaAngle(float current, float target) { var d = Repeat(target - current, 360f); return d > 180f ? d - 360f : d; }
    public static float LerpAngle(float a, float b, float t) => a + DeltaAngle(a, b) * Clamp01(t);

    public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime) =>
      SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
    public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime) {
      smoothTime = Max(0.0001f, smoothTime);
      var omega = 2f / smoothTime;
      var x = omega * deltaTime;
      var exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
      var maxChange = maxSpeed * smoothTime;
      var change = Clamp(current - target, -maxChange, maxChange);
      var originalTo = target;
      target = current - change;
      var temp = (currentVelocity + omega * change) * deltaTime;
      currentVelocity = (currentVelocity - omega * temp) * exp;
      var output = target + (change + temp) * exp;
      if (originalTo - current > 0f == output > originalTo) {
        output = originalTo;
        currentVelocity = (output - originalTo) / deltaTime;
      }
      return output;
    }

    // Classic gradient noise in [0, 1], 0.5 on integer lattice points.
    static readonly int[] perm = buildPerm();
    static int[] buildPerm() {
      var p = new int[512];
      var r = new System.Random(0);
      var src = new int[256];
      for (var i = 0; i < 256; i++) src[i] = i;
      for (var i = 255; i > 0; i--) { var j = r.Next(i + 1); (src[i], src[j]) = (src[j], src[i]); }
      for (var i = 0; i < 512; i++) p[i] = src[i & 255];
      return p;
    }
    static float fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
    static float grad(int h, float x, float y) => ((h & 1) == 0 ? x : -x) + ((h & 2) == 0 ? y : -y);
    /// <summary>
    /// The lattice hashes come from a System.Random(0) shuffle, so the noise at a given point need
    /// not equal Unity's, and the result is clamped to [0, 1], while Unity's may fall slightly
    /// outside that range.
    /// </summary>
    public static float PerlinNoise(float x, float y) {
      var xi = (int) Math.Floor(x) & 255; var yi = (int) Math.Floor(y) & 255;
      var xf = x - (float) Math.Floor(x); var yf = y - (float) Math.Floor(y);
      float u = fade(xf), v = fade(yf);
      int aa = perm[perm[xi] + yi], ab = perm[perm[xi] + yi + 1], ba = perm[perm[xi + 1] + yi], bb = perm[perm[xi + 1] + yi + 1];
      var n = LerpUnclamped(
        LerpUnclamped(grad(aa, xf, yf), grad(ba, xf - 1, yf), u),
        LerpUnclamped(grad(ab, xf, yf - 1), grad(bb, xf - 1, yf - 1), u), v);
      return Clamp01(n * 0.5f + 0.5f);
    }
  }
}
