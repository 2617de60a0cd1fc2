using UnityEngine;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class GameObjectExts {
    /// <summary>The object's component of type T, added when it has none.</summary>
    public static T EnsureComponent<T>(this GameObject go) where T : Component {
      var c = go.GetComponent<T>();
      return c ? c : go.AddComponent<T>();
    }

    public static T getComponentInChildren<T>(this GameObject go, bool includeInactive) =>
      go.GetComponentInChildren<T>(includeInactive);
  }

  public static class ObjectExts {
    /// <summary>An instantiated copy, keeping the type.</summary>
    public static A clone<A>(this A obj) where A : Object => Object.Instantiate(obj);
  }

  public static class ColorExts {
    public static Color withAlpha(this Color c, float alpha) => new Color(c.r, c.g, c.b, alpha);

    /// <summary>Hue, saturation and value in r, g and b; alpha kept.</summary>
    public static Color RGBToHSV(this Color c) {
      Color.RGBToHSV(c, out var h, out var s, out var v);
      return new Color(h, s, v, c.a);
    }

    public static Color HSVToRGB(this Color c) {
      var rgb = Color.HSVToRGB(c.r, c.g, c.b);
      rgb.a = c.a;
      return rgb;
    }

    public static Color mult(this Color c, float r, float g, float b = 1, float a = 1) =>
      new Color(c.r * r, c.g * g, c.b * b, c.a * a);
  }

  public static class RandomExts {
    public static float nextFloat(this System.Random random, float from, float to) =>
      from + (float) random.NextDouble() * (to - from);
  }
}
