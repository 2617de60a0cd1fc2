// Stand-in for the Unity engine's Input: the state the host sets (EngineHost.key, EngineHost.acceleration).
using System.Collections.Generic;

namespace UnityEngine {
  public enum KeyCode {
    None = 0, Backspace = 8, Escape = 27, Space = 32, Alpha0 = 48, BackQuote = 96, R = 114, X = 120, Z = 122,
    Keypad0 = 256, Keypad4 = 260, Keypad6 = 262, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
    Mouse0 = 323
  }

  public static class Input {
    internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

    public static bool GetKey(KeyCode key) => held.Contains(key);
    // The host holds a mouse button (or a finger) down as the key Mouse0 + button.
    public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
    public static Vector3 acceleration { get; internal set; }

    internal static void reset() {
      held.Clear();
      acceleration = Vector3.zero;
    }
  }
}
