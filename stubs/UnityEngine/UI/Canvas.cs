// Stand-in for the Unity engine's Canvas and RectTransformUtility (namespace UnityEngine, as in Unity).
namespace UnityEngine {
  // A canvas without worldCamera stands for Screen Space - Overlay: its world units are screen pixels.
  [RequireComponent(typeof(RectTransform))]
  public sealed class Canvas : Behaviour {
    public int sortingLayerID { get; set; }
    public Camera worldCamera { get; set; }
  }

  public static class RectTransformUtility {
    // Where the screen point's ray meets the rect's plane, in the rect's local space. Without a camera the ray runs
    // along z through the pixel (overlay canvas); false when the ray is parallel to the plane.
    public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
      localPoint = Vector2.zero;
      Vector3 origin = screenPoint, dir = Vector3.forward;
      if (cam != null) {
        origin = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
        dir = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1)) - origin;
      }
      var normal = rect.rotation * Vector3.back;
      var denom = Vector3.Dot(normal, dir);
      if (Mathf.Approximately(denom, 0)) return false;
      var t = Vector3.Dot(normal, rect.position - origin) / denom;
      localPoint = rect.InverseTransformPoint(origin + dir * t);
      return true;
    }
  }
}
