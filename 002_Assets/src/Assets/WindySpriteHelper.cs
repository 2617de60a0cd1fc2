using System.Collections.Generic;
using UnityEngine;

namespace Assets {
  /// <summary>
  /// Shared material and meshes of WindySprite. A mesh is a quad of the sprite's size (100 pixels a
  /// unit) standing on its bottom edge; its vertex colours tell the shader how each corner sways:
  /// r is the sway amount (0 at the bottom, 1 at the top, 0 everywhere for NONE), g is 1 for
  /// circular sway, a is the instance's phase shift.
  /// </summary>
  public static class WindySpriteHelper {
    public struct WindySpriteData {
      public readonly Sprite sprite;
      public readonly WindySprite.Type type;
      public readonly byte shift;

      public WindySpriteData(Sprite sprite, WindySprite.Type type, byte shift) {
        this.sprite = sprite;
        this.type = type;
        this.shift = shift;
      }
    }

    static Material defaultMaterial;
    static readonly Dictionary<WindySpriteData, Mesh> meshes = new Dictionary<WindySpriteData, Mesh>();

    public static Material getDefaultMaterial() =>
      defaultMaterial ? defaultMaterial : defaultMaterial = new Material(Shader.Find("Sprites/Windy")) { name = "WindySprite" };

    /// <summary>
    /// Meshes are cached per sprite, type and shift; force makes a new one.
    /// </summary>
    public static Mesh getModifiedMesh(WindySpriteData data, bool force) {
      Mesh mesh;
      if (!force && meshes.TryGetValue(data, out mesh) && mesh) return mesh;
      float w = data.sprite.texture.width / 100f, h = data.sprite.texture.height / 100f;
      var sway = data.type == WindySprite.Type.NONE ? 0 : 1;
      var circular = data.type == WindySprite.Type.CIRCULAR ? 1 : 0;
      var phase = data.shift / 255f;
      mesh = new Mesh {
        name = data.sprite.name + " (Windy)",
        vertices = new[] { new Vector3(-w / 2, 0), new Vector3(w / 2, 0), new Vector3(w / 2, h), new Vector3(-w / 2, h) },
        colors = new[] {
          new Color(0, circular, 0, phase), new Color(0, circular, 0, phase),
          new Color(sway, circular, 0, phase), new Color(sway, circular, 0, phase)
        }
      };
      return meshes[data] = mesh;
    }
  }
}
