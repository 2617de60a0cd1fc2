// The stand-in's own host API for the UI (not Unity's): tap objects like a finger, find them, read built meshes,
// focus IMGUI controls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems {
  public static class UIHost {
    // An active object by name (a path "A/B" works too), or null.
    public static GameObject find(string name) => GameObject.Find(name);

    // Presses and releases a finger on the object: pointer down, up and click, each to the first handler from the
    // object up through its parents. False when the object is inactive or nothing handled any of them.
    public static bool tap(GameObject go) {
      if (!go || !go.activeInHierarchy) return false;
      var at = go.transform is RectTransform rt ? rt.TransformPoint(rt.rect.center) : go.transform.position;
      return press(go, at);
    }

    // Taps whatever a raycast finds topmost at a screen position; returns it, or null when nothing is there.
    public static GameObject tapAt(Vector2 screenPosition) {
      var hit = EventSystem.raycast(screenPosition).Select(r => r.gameObject).FirstOrDefault();
      if (hit != null) press(hit, screenPosition);
      return hit;
    }

    static bool press(GameObject go, Vector2 position) {
      var data = new PointerEventData(EventSystem.current) { position = position, button = PointerEventData.InputButton.Left };
      var down = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
      var up = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
      var click = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
      return down != null || up != null || click != null;
    }

    // The vertices of the graphic's mesh as the canvas would build it now, after the object's mesh effects.
    public static List<UIVertex> mesh(Graphic graphic) => graphic.buildMesh();

    // Gives keyboard focus to the IMGUI control of that name ("" or null: to none).
    public static void focusGUIControl(string name) =>
      GUIUtility.keyboardControl = string.IsNullOrEmpty(name) ? 0 : GUI.controlId(name);

    // The IMGUI boxes drawn in this frame's GUI pass: where, and in what color.
    public static IReadOnlyList<(Rect position, Color color)> guiBoxes => GUI.boxesThisFrame;

    // Forgets IMGUI focus, names and editor states (with EngineHost.reset).
    public static void reset() => GUI.reset();
  }
}
