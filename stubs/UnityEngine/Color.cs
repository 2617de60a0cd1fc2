// Stand-in for the Unity engine's Color and Color32.
using System;
using System.Globalization;

namespace UnityEngine {
  /// <summary>
  /// Unlike Unity's Color, this one has no index operator and no grayscale, gamma, linear or
  /// maxColorComponent members.
  /// </summary>
  public struct Color : IEquatable<Color> {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1f) { }

    public static Color white => new Color(1, 1, 1, 1);
    public static Color black => new Color(0, 0, 0, 1);
    public static Color red => new Color(1, 0, 0, 1);
    public static Color green => new Color(0, 1, 0, 1);
    public static Color blue => new Color(0, 0, 1, 1);
    public static Color yellow => new Color(1, 0.921568632f, 0.015686275f, 1);
    public static Color cyan => new Color(0, 1, 1, 1);
    public static Color magenta => new Color(1, 0, 1, 1);
    public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
    public static Color grey => gray;
    public static Color clear => new Color(0, 0, 0, 0);

    public static Color Lerp(Color a, Color b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
    public static Color LerpUnclamped(Color a, Color b, float t) =>
      new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

    public static void RGBToHSV(Color rgb, out float H, out float S, out float V) {
      var max = Math.Max(rgb.r, Math.Max(rgb.g, rgb.b));
      var min = Math.Min(rgb.r, Math.Min(rgb.g, rgb.b));
      var d = max - min;
      V = max;
      S = max > 0 ? d / max : 0;
      if (d <= 0) { H = 0; return; }
      float h = rgb.r == max ? (rgb.g - rgb.b) / d : rgb.g == max ? 2 + (rgb.b - rgb.r) / d : 4 + (rgb.r - rgb.g) / d;
      h /= 6f;
      H = h < 0 ? h + 1 : h;
    }
    public static Color HSVToRGB(float H, float S, float V) => HSVToRGB(H, S, V, true);
    /// <summary>
    /// The hdr flag is ignored: Unity clamps each channel to 0..1 when it is false, while this stub
    /// never clamps, so HSVToRGB(0, 0, 2, false) gives (2, 2, 2) here.
    /// </summary>
    public static Color HSVToRGB(float H, float S, float V, bool hdr) {
      if (S == 0) return new Color(V, V, V);
      var h = (H - Mathf.Floor(H)) * 6f;
      var i = (int) Mathf.Floor(h);
      var f = h - i;
      float p = V * (1 - S), q = V * (1 - S * f), t = V * (1 - S * (1 - f));
      switch (i % 6) {
        case 0: return new Color(V, t, p);
        case 1: return new Color(q, V, p);
        case 2: return new Color(p, V, t);
        case 3: return new Color(p, q, V);
        case 4: return new Color(t, p, V);
        default: return new Color(V, p, q);
      }
    }

    public static Color operator +(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
    public static Color operator -(Color a, Color b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a);
    public static Color operator *(Color a, Color b) => new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
    public static Color operator *(Color a, float d) => new Color(a.r * d, a.g * d, a.b * d, a.a * d);
    public static Color operator *(float d, Color a) => a * d;
    public static Color operator /(Color a, float d) => new Color(a.r / d, a.g / d, a.b / d, a.a / d);
    public static bool operator ==(Color a, Color b) => (Vector4) a == (Vector4) b;
    public static bool operator !=(Color a, Color b) => !(a == b);
    public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
    public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);

    public bool Equals(Color o) => r == o.r && g == o.g && b == o.b && a == o.a;
    public override bool Equals(object o) => o is Color c && Equals(c);
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
  }

  public struct Color32 : IEquatable<Color32> {
    public byte r, g, b, a;
    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

    public static Color32 Lerp(Color32 a, Color32 b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
    public static Color32 LerpUnclamped(Color32 a, Color32 b, float t) => new Color32(
      (byte) (a.r + (b.r - a.r) * t), (byte) (a.g + (b.g - a.g) * t), (byte) (a.b + (b.b - a.b) * t), (byte) (a.a + (b.a - a.a) * t));

    static byte toByte(float f) => (byte) Math.Round(Mathf.Clamp01(f) * 255f);
    public static implicit operator Color32(Color c) => new Color32(toByte(c.r), toByte(c.g), toByte(c.b), toByte(c.a));
    public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

    public bool Equals(Color32 o) => r == o.r && g == o.g && b == o.b && a == o.a;
    public override bool Equals(object o) => o is Color32 c && Equals(c);
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);
    public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
  }
}
