/*
 * Wraps each GUI.TextArea overload so the field selects all of its text when it gains keyboard
 * focus. Each call names the next control, draws it, and then lets CoreAutoSelect check focus
 * under that name. Names must be unique per field, and the calls belong in OnGUI.
 */
using UnityEngine;

public static class GUIAutoSelect {

	public static string TextArea(string name, Rect pos, string text) {
		// Must come right before the draw call, because the name applies only to the next control.
		CoreAutoSelect.Pre (name);
		string result = GUI.TextArea (pos, text);
		// Runs after drawing so that a focus change caused by this event is seen.
		CoreAutoSelect.Post (name);
		return result;
	}

	public static string TextArea(string name, Rect pos, string text, int maxLength) {
		CoreAutoSelect.Pre (name);
		string result = GUI.TextArea (pos, text, maxLength);
		CoreAutoSelect.Post (name);
		return result;
	}

	public static string TextArea(string name, Rect pos, string text, GUIStyle style) {
		CoreAutoSelect.Pre (name);
		string result = GUI.TextArea (pos, text, style);
		CoreAutoSelect.Post (name);
		return result;
	}

	public static string TextArea(string name, Rect pos, string text, int maxLength, GUIStyle style) {
		CoreAutoSelect.Pre (name);
		string result = GUI.TextArea (pos, text, maxLength, style);
		CoreAutoSelect.Post (name);
		return result;
	}

}
