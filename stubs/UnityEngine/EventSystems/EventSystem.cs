// Stand-in for uGUI's EventSystem and its event data: the current event system and pointer raycasts over UI graphics.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems {
  public class EventSystem : UIBehaviour {
    static readonly List<EventSystem> systems = new List<EventSystem>();

    // The first enabled event system, as in Unity; null while none is enabled.
    public static EventSystem current => systems.Count > 0 ? systems[0] : null;

    protected override void OnEnable() => systems.Add(this);
    protected override void OnDisable() => systems.Remove(this);

    // Without a renderer the raycast is plain geometry: every active, enabled raycast-target Graphic whose
    // rect contains the point, topmost (last drawn in hierarchy order) first.
    public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
      raycastResults.Clear();
      raycastResults.AddRange(raycast(eventData.position));
    }

    internal static IEnumerable<RaycastResult> raycast(Vector2 screenPosition) {
      var hits = new List<RaycastResult>();
      foreach (var go in GameObject.allActive()) {
        foreach (var g in go.GetComponents<Graphic>()) {
          if (g.raycastTarget && g.isActiveAndEnabled && g.contains(screenPosition)) {
            hits.Add(new RaycastResult { gameObject = go });
            break;
          }
        }
      }
      hits.Reverse();
      return hits;
    }
  }

  public class BaseEventData {
    internal readonly EventSystem eventSystem;
    public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
  }

  public class PointerEventData : BaseEventData {
    public enum InputButton { Left = 0, Right = 1, Middle = 2 }

    public Vector2 position { get; set; }
    public InputButton button { get; set; }

    public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
  }

  public struct RaycastResult {
    public GameObject gameObject;
  }
}
