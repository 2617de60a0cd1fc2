/*
 * Defines the game's input actions and turns them into reactive streams. PlayerActions is an
 * InControl action set: its constructor creates the named actions and two axes built from the
 * direction actions, and createWithDefaultBindings adds the keyboard and gamepad defaults and the
 * options used when rebinding. InputController builds one shared instance when the type
 * initializes and pairs trigger and direction actions with enum tags. Its track methods turn a
 * list of (action, value) pairs into one combined observable that checks each action every frame,
 * optionally passing each action's stream through a transform such as a rate limit.
 */
using System.Linq;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using InControl;
using UnityEngine;

namespace com.beltelor.ObroVia.Components.Controller {
  public static class InputController {
    public enum Trigger : byte { Left, Right }
    public enum DPad : byte { Left, Up, Right, Down }
    /// <summary>
    /// Field initializers run in textual order, so this must stay above triggersList and dpadList;
    /// moved below them, it would still be null when they read its actions.
    /// </summary>
    public static readonly PlayerActions playerActions = PlayerActions.createWithDefaultBindings();

    public static readonly System.Collections.Immutable.ImmutableList<System.Tpl<PlayerAction, Trigger>> triggersList = 
      System.Collections.Immutable.ImmutableList.Create(
        F.t(playerActions.leftTrigger, Trigger.Left),
        F.t(playerActions.rightTrigger, Trigger.Right)
      );

    public static readonly System.Collections.Immutable.ImmutableList<System.Tpl<PlayerAction, DPad>> dpadList =
      System.Collections.Immutable.ImmutableList.Create(
        F.t(playerActions.up, DPad.Up),
        F.t(playerActions.right, DPad.Right),
        F.t(playerActions.down, DPad.Down),
        F.t(playerActions.left, DPad.Left)
      );

    /// <summary>
    /// Polls the control every frame. With holding, a is emitted on every frame the action is down;
    /// otherwise only on the frame it went down. Frames where the check is false emit nothing.
    /// </summary>
    static IObservable<A> createStream<A>(
      IInputControl action, 
      A a, 
      bool holding = true
    ) => 
      Observable.everyFrame.collect(_ =>
        holding ? action.IsPressed.opt(a) : action.WasPressed.opt(a)
      );

    public static readonly Duration TRIGGER_RESET_DURATION = new Duration(400); 

    /// <summary>
    /// Tracks input and returns a stream of A when the input is pressed.
    /// </summary>
    /// <param name="inputs">List of inputs and their results.</param>
    /// <param name="timeout">
    /// How much wait after the input is first triggered, until
    /// we reset to listening all input.
    /// </param>
    public static IObservable<A> track<A>(
      System.Collections.Generic.IEnumerable<System.Tpl<PlayerAction, A>> inputs,
      Duration timeout
    ) =>
      track(inputs, a => a.onceEvery(timeout));

    /// <param name="processStream">Process stream of timeouts</param>
    /// <param name="holding">
    /// If true, will track when button is pressed and will trigger every frame.
    /// If false will trigger when button press is detected and only trigger once.
    /// </param>
    public static IObservable<A> track<A>(
      System.Collections.Generic.IEnumerable<System.Tpl<PlayerAction, A>> inputs,
      System.Fn<IObservable<A>, IObservable<A>> processStream = null,
      bool holding = true
    ) {
      // A null processStream becomes the identity, so each action's raw per-frame stream is used
      // unchanged.
      if (processStream == null) processStream = a => a;

      // processStream wraps each action's stream before they are combined. A rate limit such as
      // onceEvery in the other overload therefore limits each action separately, so two actions
      // held together can both still emit.
      var streams = 
        inputs.Select(input =>
          processStream(createStream(input._1, input._2, holding))
        ).ToList();

      // Combines the per-action streams into the single returned observable.
      return streams.joinAll();
    }
  }

  /// <summary>
  /// The constructor only creates actions and has no bindings; createWithDefaultBindings gives the
  /// usable default setup.
  /// </summary>
  public class PlayerActions : PlayerActionSet {
    public readonly PlayerAction back, start, reset, a, b, x, y;
    public readonly PlayerAction zeroKey, left, right, up, down, upKey, downKey;
    public readonly PlayerOneAxisAction horizontal, vertical;
    public readonly PlayerAction leftTrigger, rightTrigger;

    public PlayerActions() {
      reset = CreatePlayerAction("Reset");
      back = CreatePlayerAction("Cancel");
      start = CreatePlayerAction("Start");
      a = CreatePlayerAction("Action1");
      b = CreatePlayerAction("Action2");
      x = CreatePlayerAction("Action3");
      y = CreatePlayerAction("Action4");
      zeroKey = CreatePlayerAction("Zero Key");

      left = CreatePlayerAction("Move Left");
      right = CreatePlayerAction("Move Right");
      up = CreatePlayerAction("Move Up");
      down = CreatePlayerAction("Move Down");

      upKey = CreatePlayerAction("Move Up Key");
      downKey = CreatePlayerAction("Move Down Key");

      // InControl takes the negative side first, so left and down give negative values and right
      // and up give positive ones.
      horizontal = CreateOneAxisPlayerAction(left, right);
      vertical = CreateOneAxisPlayerAction(down, up);

      leftTrigger = CreatePlayerAction("LeftTrigger");
      rightTrigger = CreatePlayerAction("RightTrigger");
    }

    /// Create PlayerActions with default bindings.
    public static PlayerActions createWithDefaultBindings() {
      var action = new PlayerActions();
      action.reset.AddDefaultBinding(Key.R);
      action.start.AddDefaultBinding(InputControlType.Start);
      action.start.AddDefaultBinding(InputControlType.Pause);
      action.back.AddDefaultBinding(InputControlType.Back);

      action.a.AddDefaultBinding(Key.Space);
      action.a.AddDefaultBinding(InputControlType.Action1);
      action.b.AddDefaultBinding(InputControlType.Action2);
      action.b.AddDefaultBinding(Key.Backspace);
      action.x.AddDefaultBinding(InputControlType.Action3);
      action.x.AddDefaultBinding(Key.Z);
      // DPadDown is also bound to down and DPadUp to up below, so one d-pad press fires both x and
      // down, or both y and up.
      action.x.AddDefaultBinding(InputControlType.DPadDown);
      action.y.AddDefaultBinding(InputControlType.Action4);
      action.y.AddDefaultBinding(Key.X);
      action.y.AddDefaultBinding(InputControlType.DPadUp);

      action.zeroKey.AddDefaultBinding(Key.Key0);

      action.left.AddDefaultBinding(InputControlType.LeftStickLeft);
      action.left.AddDefaultBinding(InputControlType.DPadLeft);
      action.left.AddDefaultBinding(InputControlType.RightStickLeft);
      action.left.AddDefaultBinding(Key.LeftArrow);
      action.left.AddDefaultBinding(Key.Pad4);
      action.right.AddDefaultBinding(InputControlType.LeftStickRight);
      action.right.AddDefaultBinding(InputControlType.DPadRight);
      action.right.AddDefaultBinding(InputControlType.RightStickRight);
      action.right.AddDefaultBinding(Key.RightArrow);
      action.right.AddDefaultBinding(Key.Pad6);
      action.up.AddDefaultBinding(InputControlType.LeftStickUp);
      action.up.AddDefaultBinding(InputControlType.DPadUp);
      action.up.AddDefaultBinding(InputControlType.RightStickUp);
      action.up.AddDefaultBinding(Key.UpArrow);
      action.down.AddDefaultBinding(InputControlType.LeftStickDown);
      action.down.AddDefaultBinding(InputControlType.DPadDown);
      action.down.AddDefaultBinding(InputControlType.RightStickDown);
      action.down.AddDefaultBinding(Key.DownArrow);

      action.leftTrigger.AddDefaultBinding(InputControlType.LeftTrigger);
      action.rightTrigger.AddDefaultBinding(InputControlType.RightTrigger);

      // These share the arrow keys with down and up but have no gamepad bindings, so only the
      // keyboard drives them.
      action.downKey.AddDefaultBinding(Key.DownArrow);
      action.upKey.AddDefaultBinding(Key.UpArrow);

      // These options apply only while listening for a new binding: controllers unknown to
      // InControl are accepted, and each action keeps at most 4 bindings.
      action.ListenOptions.IncludeUnknownControllers = true;
      action.ListenOptions.MaxAllowedBindings = 4U;

      // Pressing Escape while listening cancels listening and rejects that binding; any other
      // input is accepted.
      action.ListenOptions.OnBindingFound = (pa, binding) => {
        if (binding == new KeyBindingSource(Key.Escape)) {
          pa.StopListeningForBinding();
          return false; //notify that binding is not successful
        }

        return true;
      };

      return action;
    }
  }
}
