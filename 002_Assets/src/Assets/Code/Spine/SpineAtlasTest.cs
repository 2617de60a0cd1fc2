/*
 * Renders one atlas region as a mesh, then copies its page texture, makes every pixel inside the
 * region's rectangle fully opaque, and assigns the copy to the material.
 */
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Spine {
  public class SpineAtlasTest : MonoBehaviour {
    [SerializeField] AtlasAsset atlasAsset;
    [SerializeField, SpineAtlasRegion] string atlasRegion;

    MeshFilter mf;
    MeshRenderer mr;
   
    internal void Awake() {
      mf = gameObject.AddComponent<MeshFilter>();
      mr = gameObject.AddComponent<MeshRenderer>();

      var atlasRegion = atlasAsset.GetAtlas().FindRegion(this.atlasRegion);
      Material material;
      mf.mesh = atlasAsset.GenerateMesh(this.atlasRegion, null, out material);
      mr.material = material;
      // Edits go to this copy, so the atlas page texture itself stays unchanged.
      var texture = Instantiate(((Texture2D) material.mainTexture));

      var pixels = texture.GetPixels32();
      // UVs in 0..1 are scaled to pixel indices; e.g. u 0.25 on a 1024-wide texture starts at
      // column 256.
      int xStart = (int) (atlasRegion.u * texture.width);
      // GetAtlas flips v, so v (the top) and v2 count from the bottom, as texture rows do.
      int yEnd = (int) (atlasRegion.v * texture.height);
      int xEnd = (int)(atlasRegion.u2 * texture.width);
      int yStart = (int) (atlasRegion.v2 * texture.height);
      for (int i = xStart; i < xEnd; i++) {
        for (int j = yStart; j < yEnd; j++) {
          // GetPixels32 returns rows in sequence starting from the bottom, so pixel (i, j) is at i
          // + j * width.
          int idx = i + j*texture.width;
          var c = pixels[idx];
          c.a = 255;
          pixels[idx] = c;
        }
      }
      texture.SetPixels32(pixels);
      // Apply(true) uploads the edited pixels and rebuilds the mipmaps.
      texture.Apply(true);
      material.mainTexture = texture;
    }
  }
}
