// Stand-in for the Unity engine's Rect, Bounds and LayerMask.
using System;
using System.Globalization;

namespace UnityEngine {
  public struct Rect : IEquatable<Rect> {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

    public static Rect zero => new Rect(0, 0, 0, 0);
    public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);

    public float xMin { get => x; set { var xm = xMax; x = value; width = xm - x; } }
    public float yMin { get => y; set { var ym = yMax; y = value; height = ym - y; } }
    public float xMax { get => x + width; set => width = value - x; }
    public float yMax { get => y + height; set => height = value - y; }
    public Vector2 position { get => new Vector2(x, y); set { x = value.x; y = value.y; } }
    public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }
    public Vector2 center { get => new Vector2(x + width / 2f, y + height / 2f); set { x = value.x - width / 2f; y = value.y - height / 2f; } }
    public Vector2 min => new Vector2(xMin, yMin);
    public Vector2 max => new Vector2(xMax, yMax);

    public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
    public bool Contains(Vector3 p) => Contains((Vector2) p);
    public bool Overlaps(Rect o) => o.xMax > xMin && o.xMin < xMax && o.yMax > yMin && o.yMin < yMax;

    public static bool operator ==(Rect a, Rect b) => a.Equals(b);
    public static bool operator !=(Rect a, Rect b) => !a.Equals(b);
    public bool Equals(Rect o) => x == o.x && y == o.y && width == o.width && height == o.height;
    public override bool Equals(object o) => o is Rect r && Equals(r);
    public override int GetHashCode() => HashCode.Combine(x, y, width, height);
    public override string ToString() =>
      string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
  }

  public struct Bounds {
    public Vector3 center { get; set; }
    public Vector3 size { get; set; }
    public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

    public Vector3 extents { get => size * 0.5f; set => size = value * 2f; }
    public Vector3 min => center - extents;
    public Vector3 max => center + extents;
    public bool Contains(Vector3 p) =>
      p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
    public void Encapsulate(Vector3 p) {
      var mn = Vector3.Min(min, p); var mx = Vector3.Max(max, p);
      center = (mn + mx) * 0.5f; size = mx - mn;
    }
  }

  public struct LayerMask {
    /// <summary>
    /// Layer names come from the project's layer settings in Unity; in this stub they start as only
    /// Unity's built-in layers 0, 1, 2, 4 and 5, the host names the rest through
    /// EngineHost.layerName, and a layer never named stays null here, which LayerToName still turns
    /// into "" as in Unity.
    /// </summary>
    internal static readonly string[] names = new string[32];
    static LayerMask() {
      names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
    }

    int mask;
    public int value { get => mask; set => mask = value; }
    public static implicit operator int(LayerMask m) => m.mask;
    public static implicit operator LayerMask(int i) => new LayerMask { mask = i };

    public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
    public static int GetMask(params string[] layerNames) {
      var m = 0;
      foreach (var n in layerNames) { var l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
      return m;
    }
  }
}
