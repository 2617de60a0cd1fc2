// Stand-in for the InControl plug-in's player actions: action sets, actions with key and device bindings read from
// the engine's input each frame, one-axis actions and the binding listen options.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InControl {
  public enum Key { R, Space, Backspace, Z, X, Key0, LeftArrow, RightArrow, UpArrow, DownArrow, Pad4, Pad6, Escape }

  public interface IInputControl {
    bool IsPressed { get; }
    bool WasPressed { get; }
  }

  public abstract class BindingSource : IEquatable<BindingSource> {
    internal abstract float value();

    public abstract bool Equals(BindingSource other);
    public override bool Equals(object obj) => obj is BindingSource b && Equals(b);
    public override int GetHashCode() => 0;
    public static bool operator ==(BindingSource a, BindingSource b) => a is null ? b is null : a.Equals(b);
    public static bool operator !=(BindingSource a, BindingSource b) => !(a == b);
  }

  public class KeyBindingSource : BindingSource {
    static readonly Dictionary<Key, KeyCode> keyCodes = new Dictionary<Key, KeyCode> {
      { Key.R, KeyCode.R }, { Key.Space, KeyCode.Space }, { Key.Backspace, KeyCode.Backspace }, { Key.Z, KeyCode.Z },
      { Key.X, KeyCode.X }, { Key.Key0, KeyCode.Alpha0 }, { Key.LeftArrow, KeyCode.LeftArrow },
      { Key.RightArrow, KeyCode.RightArrow }, { Key.UpArrow, KeyCode.UpArrow }, { Key.DownArrow, KeyCode.DownArrow },
      { Key.Pad4, KeyCode.Keypad4 }, { Key.Pad6, KeyCode.Keypad6 }, { Key.Escape, KeyCode.Escape }
    };

    readonly Key key;
    public KeyBindingSource(Key key) { this.key = key; }

    internal override float value() => Input.GetKey(keyCodes[key]) ? 1 : 0;
    public override bool Equals(BindingSource other) => other is KeyBindingSource k && k.key == key;
  }

  // A control of any attached device.
  public class DeviceBindingSource : BindingSource {
    readonly InputControlType control;
    public DeviceBindingSource(InputControlType control) { this.control = control; }

    internal override float value() => InputManager.Devices.Select(d => d.value(control)).DefaultIfEmpty(0).Max();
    public override bool Equals(BindingSource other) => other is DeviceBindingSource d && d.control == control;
  }

  /// <summary>
  /// These options are stored but nothing here reads them, because no action listens for a new
  /// binding; InControl uses them while listening.
  /// </summary>
  public class BindingListenOptions {
    public bool IncludeUnknownControllers { get; set; }
    public uint MaxAllowedBindings { get; set; }
    public Func<PlayerAction, BindingSource, bool> OnBindingFound { get; set; }
  }

  public class PlayerAction : IInputControl {
    readonly List<BindingSource> bindings = new List<BindingSource>();
    bool lastPressed;

    public float Value { get; private set; }
    public bool IsPressed => Value > 0;
    public bool WasPressed => IsPressed && !lastPressed;
    public bool WasReleased => !IsPressed && lastPressed;
    internal PlayerAction() { }

    public void AddDefaultBinding(Key key) => addBinding(new KeyBindingSource(key));
    public void AddDefaultBinding(InputControlType control) => addBinding(new DeviceBindingSource(control));

    void addBinding(BindingSource binding) {
      if (!bindings.Contains(binding)) bindings.Add(binding);
    }

    // Nothing here starts listening for a new binding, so there is never a listen to stop.
    public void StopListeningForBinding() { }

    internal void update() {
      lastPressed = IsPressed;
      Value = bindings.Select(b => b.value()).DefaultIfEmpty(0).Max();
    }

    internal void clear() {
      lastPressed = false;
      Value = 0;
    }

    public static implicit operator bool(PlayerAction action) => action != null && action.IsPressed;
  }

  public class PlayerOneAxisAction {
    readonly PlayerAction negative, positive;

    internal PlayerOneAxisAction(PlayerAction negative, PlayerAction positive) {
      this.negative = negative;
      this.positive = positive;
    }

    public float Value => positive.Value - negative.Value;
  }

  public abstract class PlayerActionSet {
    readonly List<PlayerAction> actions = new List<PlayerAction>();

    public BindingListenOptions ListenOptions { get; set; } = new BindingListenOptions();

    protected PlayerActionSet() { InputManager.actionSets.Add(this); }

    /// <summary>
    /// The name is ignored in this stub, while InControl keeps it as the action's Name.
    /// </summary>
    protected PlayerAction CreatePlayerAction(string name) {
      var action = new PlayerAction();
      actions.Add(action);
      return action;
    }

    protected PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negativeAction, PlayerAction positiveAction) =>
      new PlayerOneAxisAction(negativeAction, positiveAction);

    internal void update() { foreach (var a in actions) a.update(); }
    internal void clear() { foreach (var a in actions) a.clear(); }
  }
}
