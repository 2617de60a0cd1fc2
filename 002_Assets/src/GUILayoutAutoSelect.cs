/*
 * Gives GUILayout.TextArea the same select-all-on-focus behaviour as GUIAutoSelect, with the
 * layout system placing the field instead of a Rect. Each overload names the next control through
 * CoreAutoSelect.Pre, draws the area, and passes the same name to Post. Post selects the field's
 * text when focus has just moved to it.
 */
using UnityEngine;

public static class GUILayoutAutoSelect {

	public static string TextArea (string name, string text, params GUILayoutOption[] options) {
		CoreAutoSelect.Pre (name);
		string result = GUILayout.TextArea (text, options);
		CoreAutoSelect.Post (name);
		return result;
	}

	public static string TextArea (string name, string text, int maxLength, params GUILayoutOption[] options) {
		CoreAutoSelect.Pre (name);
		// maxLength caps how many characters the user can type.
		string result = GUILayout.TextArea (text, maxLength, options);
		CoreAutoSelect.Post (name);
		return result;
	}

	public static string TextArea (string name, string text, GUIStyle style, params GUILayoutOption[] options) {
		CoreAutoSelect.Pre (name);
		// The caller must store the returned string for edits to persist across frames.
		string result = GUILayout.TextArea (text, style, options);
		CoreAutoSelect.Post (name);
		return result;
	}

	public static string TextArea (string name, string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) {
		CoreAutoSelect.Pre (name);
		string result = GUILayout.TextArea (text, maxLength, style, options);
		CoreAutoSelect.Post (name);
		return result;
	}

}
