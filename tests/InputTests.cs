/*
 * Exercises keyboard and gamepad input as the game sees it: through the shared player actions,
 * through devices attached to the input manager, and through components that react to them. Tests
 * press keys or set controls, advance frames with EngineHost, then read action edges, axis values,
 * object activity, cursor position, console state or time scale. One test boots the first scene
 * with remote configs pointed at a freshly picked local port, then plays into a level by tapping
 * named UI objects.
 */
using System.Linq;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.ObroVia.Components.MouseCursor;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class InputTests {
  /// <summary>
  /// Read from a static, so every test sees the same actions instance.
  /// </summary>
  readonly PlayerActions actions = InputController.playerActions;

  public InputTests() { EngineHost.reset(); }

  static InputDevice pad() {
    var pad = new InputDevice();
    InputManager.AttachDevice(pad);
    return pad;
  }

  /// <summary>
  /// Searches only non-public instance fields of the runtime type.
  /// </summary>
  static void set(object o, string field, object value) =>
    o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(o, value);

  [Fact]
  public void spacePressesActionAForOneFrameEdge() {
    // On the first frame with Space down the action is pressed, has a press edge and converts to
    // true. On the next frame it stays pressed without the edge, and releasing gives a release
    // edge.
    EngineHost.key(KeyCode.Space, true);
    EngineHost.frame();
    Assert.True(actions.a.IsPressed && actions.a.WasPressed && actions.a);
    EngineHost.frame();
    Assert.True(actions.a.IsPressed && !actions.a.WasPressed);
    EngineHost.key(KeyCode.Space, false);
    EngineHost.frame();
    Assert.True(!actions.a && actions.a.WasReleased);
  }

  [Fact]
  public void axisTakesKeysAndPadAndOpposingSidesCancel() {
    EngineHost.key(KeyCode.LeftArrow, true);
    EngineHost.frame();
    // Left arrow gives -1; a pad stick pushed fully right adds +1, and the two cancel to 0.
    Assert.Equal(-1, actions.horizontal.Value);
    pad().set(InputControlType.LeftStickRight, 1);
    EngineHost.frame();
    Assert.Equal(0, actions.horizontal.Value);
  }

  [Fact]
  public void childrenShownOnlyWhileAControllerIsConnected() {
    var go = new GameObject("hud");
    go.AddComponent<DisableChildrenOnInactiveController>();
    var child = new GameObject("hint");
    child.transform.SetParent(go.transform, false);
    // With no device the children are inactive after a frame. Attaching and then detaching a pad
    // toggles them with no frame in between.
    EngineHost.frame();
    Assert.False(child.activeSelf);
    var p = pad();
    Assert.True(child.activeSelf);
    InputManager.DetachDevice(p);
    Assert.False(child.activeSelf);
  }

  [Fact]
  public void cursorMovesWithTheStickFreezesWhileBHeldAndClicksWithA() {
    new GameObject("events").AddComponent<EventSystem>();
    var canvas = new GameObject("canvas", typeof(RectTransform)).AddComponent<Canvas>();
    var button = new GameObject("button", typeof(RectTransform));
    button.transform.SetParent(canvas.transform, false);
    var rt = (RectTransform) button.transform;
    // The button is 400 wide and centred at x = 300, so it spans 100 to 500, the range the final
    // cursor check uses.
    rt.sizeDelta = new Vector2(400, 100);
    rt.localPosition = new Vector3(300, 0);
    button.AddComponent<Image>();
    var clicks = 0;
    button.AddComponent<UIClickForwarder>().onClick.subscribe(_ => clicks++);

    var backing = new GameObject("cursor").AddComponent<ControllerMouseCursor>();
    set(backing, "cursorSpeed", ScriptableObject.CreateInstance<MouseCursorSpeedVariables>());
    set(backing, "mouseCursorTransform", new GameObject("arrow", typeof(RectTransform)).transform);
    set(backing, "canvas", backing.gameObject.AddComponent<Canvas>());
    var cursor = new ControllerMouseCursor.Init(backing, RxRef.a(canvas));

    var p = pad();
    p.set(InputControlType.LeftStickRight, 1);
    EngineHost.frame();
    // One frame of full right stick moves the cursor 1080 × 0.75 / 60 = 13.5 along x.
    Assert.Equal(1080 * 0.75f / 60, cursor.cursorPosition.value.position.x, 3);
    p.press(InputControlType.Action2, true);
    EngineHost.frame();
    // While Action2 is held the cursor is frozen, so x is unchanged after another frame.
    Assert.Equal(1080 * 0.75f / 60, cursor.cursorPosition.value.position.x, 3);
    p.press(InputControlType.Action2, false);
    // At 13.5 per frame, ten more frames would bring x to about 148.5, inside the button.
    EngineHost.frames(10);
    p.set(InputControlType.LeftStickRight, 0);
    p.press(InputControlType.Action1, true);
    EngineHost.frame();
    p.press(InputControlType.Action1, false);
    EngineHost.frame();
    Assert.InRange(cursor.cursorPosition.value.position.x, 100, 500);
    // Pressing and releasing Action1 over the button clicks it exactly once.
    Assert.Equal(1, clicks);
  }

  [Fact]
  public void consoleOpensWithItsKeyListsEntriesAndATapRunsOne() {
    // ReadLogLevel's entries stand for every part's.
    ReadLogLevel.level.value = F.none<Log.Level>();
    DConsole.instance.hide();
    EngineHost.key(KeyCode.BackQuote, true);
    EngineHost.frame();
    Assert.True(DConsole.instance.isShown);
    // Entries are found by their hierarchy path under DConsole/Commands.
    Assert.True(UIHost.tap(UIHost.find("DConsole/Commands/ReadLogLevel/set WARN")));
    Assert.Equal(F.some(Log.Level.WARN), ReadLogLevel.level.value);
    // The key is released and pressed again to get a fresh press edge; that press hides the
    // console and removes its Commands object.
    EngineHost.key(KeyCode.BackQuote, false);
    EngineHost.frame();
    EngineHost.key(KeyCode.BackQuote, true);
    EngineHost.frames(2);
    Assert.False(DConsole.instance.isShown);
    Assert.Null(UIHost.find("Commands"));
  }

  [Fact]
  public void inTheFirstScenesLevelSpaceDrivesTheCarAndThePadsStartPausesAndBackResumes() {
    FirstScene.pointConfigsAt($"http://127.0.0.1:{RemoteConfigTests.freePort()}/");
    FirstScene.build();
    // Waits up to 600 frames, 5 ms apart, for the start screen to appear.
    for (var i = 0; i < 600 && !UIHost.find("StartScreen"); i++) {
      EngineHost.frame();
      System.Threading.Thread.Sleep(5);
    }
    // The name is passed as the assert message, so a failed tap names the object.
    foreach (var name in new[] { "Play", "World1", "LevelButtonTemplate(Clone)", "Car1" })
      Assert.True(UIHost.tap(UIHost.find(name)), name);
    EngineHost.frame();
    var car = Assets.Code.Screens.PlayScreen.carInstance.get;
    EngineHost.key(KeyCode.Space, true);
    EngineHost.frames(3);
    // Three frames of Space give the car a positive x velocity.
    Assert.True(car.body.velocity.x > 0);
    EngineHost.key(KeyCode.Space, false);
    var p = pad();
    // Start sets timeScale to 0 and Back sets it back to 1; each is pressed for one frame and
    // released for one.
    foreach (var (button, timeScale) in new[] { (InputControlType.Start, 0f), (InputControlType.Back, 1f) }) {
      p.press(button, true);
      EngineHost.frame();
      p.press(button, false);
      EngineHost.frame();
      Assert.Equal(timeScale, Time.timeScale);
    }
  }

  [Fact]
  public void profilerBarIsOnePixelPerTenMicrosecondsOfTheLongestPhysicsStep() {
    // The profiler type is looked up by name in the game assembly.
    new GameObject("profiler").AddComponent(typeof(ReadLogLevel).Assembly.GetType("Assets.Code.Performance.PerformanceTest"));
    // 1.5 ms per physics step at one pixel per 10 µs gives a 150-pixel bar, and the range allows
    // up to 155.
    EngineHost.physicsStepRealtime = 0.0015f;
    EngineHost.frames(3);
    Assert.InRange(UIHost.guiBoxes.Single().position.height, 150, 155);
  }
}
