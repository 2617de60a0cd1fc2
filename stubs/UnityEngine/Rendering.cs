// Stand-in for the Unity engine's rendering types as data holders (renderers, materials, textures, sprites, meshes,
// lights, fog); Camera.main and the orthographic camera's screen/world conversions work for real.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public class Texture : Object {
    public int width { get; protected set; }
    public int height { get; protected set; }
  }

  public class Texture2D : Texture {
    Color32[] pixels;

    public Texture2D(int width, int height) {
      this.width = width;
      this.height = height;
      pixels = new Color32[width * height];
    }

    static Texture2D _white;
    public static Texture2D whiteTexture {
      get {
        if (_white) return _white;
        _white = new Texture2D(4, 4) { name = "UnityWhite" };
        _white.SetPixels32(Enumerable.Repeat(new Color32(255, 255, 255, 255), 16).ToArray());
        return _white;
      }
    }

    public Color32[] GetPixels32() => (Color32[]) pixels.Clone();
    /// <summary>
    /// Any array length is accepted and becomes the pixels, unlike Unity, which reports an error
    /// when the array is smaller than width times height.
    /// </summary>
    public void SetPixels32(Color32[] colors) => pixels = (Color32[]) colors.Clone();
    // Nothing to upload to.
    public void Apply(bool updateMipmaps = true) { }
  }

  public class Sprite : Object {
    public Texture2D texture { get; private set; }

    /// <summary>
    /// The rect and pivot are ignored in this stub, unlike Unity, where they set the part of the
    /// texture the sprite shows and its pivot.
    /// </summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
  }

  public class Shader : Object {
    /// <summary>
    /// Always gives a new shader carrying the requested name, unlike Unity, which returns null when
    /// no shader of that name exists.
    /// </summary>
    public static Shader Find(string name) => new Shader { name = name };
  }

  public class Material : Object {
    public Shader shader { get; set; }
    public Texture mainTexture { get; set; }
    public Vector2 mainTextureOffset { get; set; }
    public Vector2 mainTextureScale { get; set; } = Vector2.one;

    public Material(Shader shader) { this.shader = shader; }
    public Material(Material source) {
      shader = source.shader;
      mainTexture = source.mainTexture;
      mainTextureOffset = source.mainTextureOffset;
      mainTextureScale = source.mainTextureScale;
      name = source.name;
    }
  }

  public sealed class MaterialPropertyBlock {
    internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
    public void Clear() => values.Clear();
    public void SetTexture(string name, Texture value) => values[name] = value;
    public Texture GetTexture(string name) => values.TryGetValue(name, out var v) ? v as Texture : null;
  }

  public class Mesh : Object {
    public Vector3[] vertices { get; set; } = new Vector3[0];
    public int vertexCount => vertices.Length;
    public Color[] colors { get; set; } = new Color[0];
    public Vector2[] uv2 { get; set; } = new Vector2[0];
  }

  public class MeshFilter : Component {
    [System.NonSerialized] Mesh instance;
    public Mesh sharedMesh { get; set; }
    // Like Unity, reading mesh gives this filter its own copy of the shared mesh.
    public Mesh mesh {
      get {
        if (sharedMesh && sharedMesh != instance) instance = sharedMesh = (Mesh) Instantiate(sharedMesh);
        return sharedMesh;
      }
      set => instance = sharedMesh = value;
    }
  }

  public class Renderer : Component {
    [System.NonSerialized] Material instance;
    Material[] _sharedMaterials = new Material[0];

    public bool enabled { get; set; } = true;
    public Material[] sharedMaterials {
      get => (Material[]) _sharedMaterials.Clone();
      set => _sharedMaterials = value == null ? new Material[0] : (Material[]) value.Clone();
    }
    public Material sharedMaterial {
      get => _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null;
      set {
        if (_sharedMaterials.Length == 0) _sharedMaterials = new Material[1];
        _sharedMaterials[0] = value;
      }
    }
    // Like Unity, reading material gives this renderer its own copy of the shared material.
    public Material material {
      get {
        var m = sharedMaterial;
        if (m && m != instance) {
          instance = sharedMaterial = new Material(m) { name = m.name + " (Instance)" };
        }
        return sharedMaterial;
      }
      set => instance = sharedMaterial = value;
    }

    Dictionary<string, object> block = new Dictionary<string, object>();
    public void SetPropertyBlock(MaterialPropertyBlock properties) => block = new Dictionary<string, object>(properties.values);
    public void GetPropertyBlock(MaterialPropertyBlock dest) {
      dest.values.Clear();
      foreach (var kv in block) dest.values[kv.Key] = kv.Value;
    }
  }

  public class SpriteRenderer : Renderer {
    public Sprite sprite { get; set; }
    public Color color { get; set; } = Color.white;
    public bool flipX { get; set; }
    public bool flipY { get; set; }
  }

  public class MeshRenderer : Renderer { }

  public class TrailRenderer : Renderer {
    public float startWidth { get; set; } = 1;
    public float endWidth { get; set; } = 1;
  }

  public class Light : Behaviour {
    public Color color { get; set; } = Color.white;
    public float intensity { get; set; } = 1;
  }

  public static class RenderSettings {
    public static float fogDensity { get; set; } = 0.01f;
  }

  // An orthographic camera looking along its forward axis, its viewport the whole screen.
  public class Camera : Behaviour {
    public float orthographicSize { get; set; } = 5;

    // The first enabled, active camera tagged MainCamera.
    public static Camera main => GameObject.allActive().Where(o => o.CompareTag("MainCamera"))
      .SelectMany(o => o.GetComponents<Camera>()).FirstOrDefault(c => c.enabled);

    float halfWidth => orthographicSize * Screen.width / Screen.height;

    public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position + transform.rotation *
      new Vector3((position.x - 0.5f) * 2 * halfWidth, (position.y - 0.5f) * 2 * orthographicSize, position.z);
    public Vector3 WorldToViewportPoint(Vector3 position) {
      var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
      return new Vector3(local.x / (2 * halfWidth) + 0.5f, local.y / (2 * orthographicSize) + 0.5f, local.z);
    }
    public Vector3 ScreenToWorldPoint(Vector3 position) =>
      ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
    public Vector3 WorldToScreenPoint(Vector3 position) {
      var v = WorldToViewportPoint(position);
      return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
    }
  }
}
