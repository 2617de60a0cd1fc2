/*
 * Shared focus tracking for the auto-select wrappers: it remembers the last focused control name,
 * and when focus first lands on a named text area it selects all of that area's text.
 */
using UnityEngine;

public static class CoreAutoSelect {

	/// <summary>
	/// Shared by every wrapped field. It starts as null, so the first focus on any named field
	/// counts as new.
	/// </summary>
	public static string lastFocusedControl = null;

	public static void Pre(string name) {
		// same as GUI.SetNextControlName(name), requires less changes to code.
		GUI.SetNextControlName (name);
	}

	public static void Post(string name) {
		string focused = GUI.GetNameOfFocusedControl ();		// stores the name of the GUI currently in focus

		if (lastFocusedControl != focused) {					//If the focused element is different from last time
			// If focus moved to a control with another name, only that control's own Post call
			// updates the record.
			if (focused == name) {								//If this is the element that should select all text

				// The TextEditor state for the current keyboard control holds the caret and
				// selection of the focused field.
				TextEditor editor = (TextEditor)GUIUtility.GetStateObject (typeof(TextEditor), GUIUtility.keyboardControl);
				editor.SelectAll ();

				// Recorded so later frames with the same focus don't select again, which leaves
				// the user free to place the caret.
				lastFocusedControl = focused;						//Store the newly focused element

			} else if (focused == "") {	// if we did not have any element selected, and now we do, store the new name without selecting anything.

				// Recording the empty name on focus loss lets the next focus on the same field
				// select all again.
				lastFocusedControl = focused;						//Store the newly focused element (well, nothing)
			}
		}
	}

}
