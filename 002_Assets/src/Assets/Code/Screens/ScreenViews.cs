using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  /// <summary>
  /// The plain views the screens build in code: panels, texts and buttons.
  /// </summary>
  public static class ScreenViews {
    public static GameObject panel(string name, Transform parent) {
      var go = new GameObject(name, typeof(RectTransform));
      if (parent) go.transform.SetParent(parent, false);
      return go;
    }

    public static Text text(Transform parent, string name, string value) {
      var t = panel(name, parent).AddComponent<Text>();
      t.text = value;
      return t;
    }

    /// <summary>An image that forwards clicks, with its label in a child text, below the buttons before it.</summary>
    public static UIClickForwarder button(Transform parent, string name, string label) {
      var before = 0;
      if (parent) foreach (Transform sibling in parent) if (sibling.GetComponent<UIClickForwarder>()) before++;
      var go = panel(name, parent);
      go.transform.localPosition = new Vector3(0, -120 * before, 0);
      go.AddComponent<Image>();
      text(go.transform, "Label", label).raycastTarget = false;
      return go.AddComponent<UIClickForwarder>();
    }

    public static void setLabel(Component button, string label) =>
      button.GetComponentInChildren<Text>(true).text = label;
  }
}
