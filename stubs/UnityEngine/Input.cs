// Stand-in for the Unity engine's Input: the state the host sets (EngineHost.key, EngineHost.acceleration).
using System.Collections.Generic;

namespace UnityEngine {
  public enum KeyCode { None = 0, Keypad0 = 256 }

  public static class Input {
    internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static Vector3 acceleration { get; internal set; }

    internal static void reset() {
      held.Clear();
      acceleration = Vector3.zero;
    }
  }
}
