using UnityEngine;

namespace Assets.Code.Spine {
  class SpineHelpers {
    /// <summary>
    /// Packs two colours into vertex colours and uv2 for a shader: color2's red goes into alpha,
    /// and its green and blue go into uv2.
    /// </summary>
    public static void setMesh2Colors(Mesh mesh, Color color1, Color color2) {
      // original color given to library
      var c1 = new Color(color1.r, color1.g, color1.b, color2.r);
      // uv2 -> which color we want to replace
      var c2 = new Vector2(color2.g, color2.b);
      int len = mesh.vertexCount;
      var colors = new Color[len];
      var uv2 = new Vector2[len];
      for (int i = 0; i < len; i++) {
        colors[i] = c1;
        uv2[i] = c2;
      }
      mesh.colors = colors;
      mesh.uv2 = uv2;
    }
  }
}
