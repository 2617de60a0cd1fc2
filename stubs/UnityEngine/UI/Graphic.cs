// Stand-in for uGUI's Graphic, Image and Text: colour, sprite, fill and text as data, a rect quad as mesh, raycast hits.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
  [RequireComponent(typeof(RectTransform))]
  public abstract class Graphic : UIBehaviour {
    public virtual Color color { get; set; } = Color.white;
    public bool raycastTarget { get; set; } = true;

    // Whether a screen point falls in this graphic's rect, seen through the camera of its root canvas.
    internal bool contains(Vector2 screenPosition) {
      if (!(transform is RectTransform rt)) return false;
      var canvas = GetComponentsInParent<Canvas>().LastOrDefault();
      return RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, screenPosition, canvas ? canvas.worldCamera : null, out var local)
        && rt.rect.Contains(local);
    }

    // The mesh as the canvas would build it: the rect as one quad in this colour, then every mesh effect of the object.
    internal List<UIVertex> buildMesh() {
      var vh = new VertexHelper();
      var r = ((RectTransform) transform).rect;
      Color32 c = color;
      vh.addVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0, 0));
      vh.addVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0, 1));
      vh.addVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1, 1));
      vh.addVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1, 0));
      vh.addTriangle(0, 1, 2);
      vh.addTriangle(2, 3, 0);
      foreach (var effect in GetComponents<BaseMeshEffect>()) effect.ModifyMesh(vh);
      return vh.vertices.ToList();
    }
  }

  public class Image : Graphic {
    float _fillAmount = 1;

    public Sprite sprite { get; set; }
    public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
  }

  public class Text : Graphic {
    public virtual string text { get; set; } = "";
  }
}
