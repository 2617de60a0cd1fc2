using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.UI {
  /// <summary>
  /// An outline of count copies of the graphic in effectColor, placed round it at effectDistance,
  /// drawn under the graphic.
  /// </summary>
  public class SuperOutline : BaseMeshEffect {
    public Vector2 effectDistance = new Vector2(1, 1);
    public int count = 8;
    public Color effectColor = Color.black;

    public override void ModifyMesh(VertexHelper vh) {
      if (!isActiveAndEnabled) return;
      var original = new List<UIVertex>();
      vh.GetUIVertexStream(original);
      var result = new List<UIVertex>();
      for (var i = 0; i < count; i++) {
        var angle = 2 * Mathf.PI * i / count;
        var offset = new Vector3(Mathf.Cos(angle) * effectDistance.x, Mathf.Sin(angle) * effectDistance.y);
        foreach (var v in original) {
          var copy = v;
          copy.position += offset;
          copy.color = effectColor;
          result.Add(copy);
        }
      }
      result.AddRange(original);
      vh.Clear();
      vh.AddUIVertexTriangleStream(result);
    }
  }
}
