// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIUtility, TextEditor): nothing is
// drawn; controls return their text, and named controls keep keyboard focus and editor state as data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public static class GUI {
    static string nextControlName;
    static readonly Dictionary<string, int> namedIds = new Dictionary<string, int>();

    public static Color color { get; set; } = Color.white;

    internal static void reset() {
      nextControlName = null;
      namedIds.Clear();
      boxes.Clear();
      boxesFrame = -1;
      color = Color.white;
      GUIUtility.reset();
    }

    // Boxes drawn in the current frame's GUI pass, with the color each was drawn in (read through UIHost.guiBoxes).
    static readonly List<(Rect position, Color color)> boxes = new List<(Rect, Color)>();
    static int boxesFrame = -1;
    internal static IReadOnlyList<(Rect position, Color color)> boxesThisFrame =>
      boxesFrame == Time.frameCount ? boxes : new List<(Rect, Color)>();

    public static void Box(Rect position, GUIContent content, GUIStyle style) {
      if (boxesFrame != Time.frameCount) {
        boxes.Clear();
        boxesFrame = Time.frameCount;
      }
      boxes.Add((position, color));
    }

    public static void SetNextControlName(string name) => nextControlName = name;
    public static string GetNameOfFocusedControl() =>
      namedIds.FirstOrDefault(p => p.Value == GUIUtility.keyboardControl).Key ?? "";

    // The id a named control gets, the same on every pass.
    internal static int controlId(string name) =>
      namedIds.TryGetValue(name, out var id) ? id : namedIds[name] = namedIds.Count + 1;

    public static string TextArea(Rect position, string text) => textControl(text);
    public static string TextArea(Rect position, string text, int maxLength) => textControl(text);
    public static string TextArea(Rect position, string text, GUIStyle style) => textControl(text);
    public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) => textControl(text);

    // No typing reaches a control here, so it returns its text; the focused one shows it in its TextEditor state.
    internal static string textControl(string text) {
      var name = nextControlName;
      nextControlName = null;
      if (name == null) return text;
      var id = controlId(name);
      if (id == GUIUtility.keyboardControl) {
        var editor = (TextEditor) GUIUtility.GetStateObject(typeof(TextEditor), id);
        if (editor.text != text) editor.text = text;
      }
      return text;
    }
  }

  public static class GUILayout {
    public static string TextArea(string text, params GUILayoutOption[] options) => GUI.textControl(text);
    public static string TextArea(string text, int maxLength, params GUILayoutOption[] options) => GUI.textControl(text);
    public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.textControl(text);
    public static string TextArea(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) => GUI.textControl(text);
  }

  public sealed class GUILayoutOption {
    internal GUILayoutOption() { }
  }

  public class GUIStyle {
    public GUIStyleState normal { get; set; } = new GUIStyleState();
  }

  public class GUIStyleState {
    public Texture2D background { get; set; }
  }

  public class GUIContent {
    public static GUIContent none { get; } = new GUIContent();
  }

  public static class GUIUtility {
    static readonly Dictionary<(Type, int), object> states = new Dictionary<(Type, int), object>();

    internal static void reset() {
      states.Clear();
      keyboardControl = 0;
    }

    // The control with keyboard focus; 0 for none.
    public static int keyboardControl { get; set; }

    public static object GetStateObject(Type t, int controlID) {
      if (!states.TryGetValue((t, controlID), out var s)) states[(t, controlID)] = s = Activator.CreateInstance(t);
      return s;
    }
  }

  public class TextEditor {
    string _text = "";

    public string text {
      get => _text;
      set {
        _text = value ?? "";
        cursorIndex = Math.Min(cursorIndex, _text.Length);
        selectIndex = Math.Min(selectIndex, _text.Length);
      }
    }
    public int cursorIndex { get; set; }
    public int selectIndex { get; set; }
    public string SelectedText => _text.Substring(Math.Min(cursorIndex, selectIndex), Math.Abs(cursorIndex - selectIndex));

    public void SelectAll() {
      selectIndex = 0;
      cursorIndex = _text.Length;
    }
  }
}
