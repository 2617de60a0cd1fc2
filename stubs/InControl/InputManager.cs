// Stand-in for the InControl plug-in's InputManager and InputDevice: devices the host attaches (a pad whose
// controls it sets), device events, and the per-frame update of every action set over the engine's input.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl {
  public enum InputControlType {
    Start, Pause, Back, Action1, Action2, Action3, Action4,
    DPadUp, DPadDown, DPadLeft, DPadRight,
    LeftStickLeft, LeftStickRight, LeftStickUp, LeftStickDown,
    RightStickLeft, RightStickRight, RightStickUp, RightStickDown,
    LeftTrigger, RightTrigger
  }

  public class InputDevice {
    readonly Dictionary<InputControlType, float> values = new Dictionary<InputControlType, float>();

    // Host side: sets a control's value (a button 0 or 1, a stick direction or a trigger 0..1).
    public void set(InputControlType control, float value) => values[control] = value;
    public void press(InputControlType control, bool down) => set(control, down ? 1 : 0);

    internal float value(InputControlType control) => values.TryGetValue(control, out var v) ? v : 0;
    internal void clear() => values.Clear();
  }

  public static class InputManager {
    static readonly List<InputDevice> devices = new List<InputDevice>();
    internal static readonly List<PlayerActionSet> actionSets = new List<PlayerActionSet>();

    public static ReadOnlyCollection<InputDevice> Devices { get; } = devices.AsReadOnly();
    // The device attached last; null while none is.
    static InputDevice active;

    public static event Action<InputDevice> OnDeviceAttached, OnDeviceDetached, OnActiveDeviceChanged;

    public static void AttachDevice(InputDevice device) {
      if (devices.Contains(device)) return;
      devices.Add(device);
      OnDeviceAttached?.Invoke(device);
      setActive(device);
    }

    public static void DetachDevice(InputDevice device) {
      if (!devices.Remove(device)) return;
      OnDeviceDetached?.Invoke(device);
      if (active == device) setActive(devices.Count > 0 ? devices[devices.Count - 1] : null);
    }

    static void setActive(InputDevice device) {
      active = device;
      OnActiveDeviceChanged?.Invoke(device);
    }

    // Called by the engine stand-in at the start of each frame, before any Update.
    internal static void update() {
      foreach (var set in actionSets) set.update();
    }

    // With EngineHost.reset: detaches every device and forgets what the actions held.
    internal static void reset() {
      foreach (var d in devices.ToArray()) {
        d.clear();
        DetachDevice(d);
      }
      foreach (var set in actionSets) set.clear();
    }
  }
}
