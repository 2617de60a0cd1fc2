// The host's part of the start, what Unity and the device would do: starts the config stand-in,
// builds the first scene in code, runs the player loop, and reads the player's taps and keys as
// plain commands from standard input, one a line:
//   frames N            run N frames (1/60 s each)
//   key KEY down|up     press or release a key (a UnityEngine.KeyCode name, e.g. Space), or a control of
//                       the device's pad (an InControl.InputControlType name, e.g. Action1, LeftStickRight;
//                       the pad is attached at its first use)
//   tap NAME            tap the active UI object of that name
//   screen              print the active screen: its visible texts and buttons, the open debug console's
//                       entries, the controller's cursor, the player's car, the boxes drawn by GUI
//                       (the profiler's bar), the Spine skeletons' shown slots, the shown ad placements
//                       and the playing audio
//   quit
// With no input it boots, runs a few seconds of frames and exits. With --offline the config
// stand-in isn't started, so the game falls back on its cached config, else its defaults. With
// --pony the first scene holds the pony game's data instead of the FKR game's, with --advanced the
// advanced game's (fuel, goals and stars), whose game config the stand-in serves as game-advanced.json.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program {
  static int Main(string[] args) {
    var server = new ConfigService.ConfigServer();
    var port = freePort();
    var online = !args.Contains("--offline");
    FirstScene.pointConfigsAt(online ? server.start(port) : $"http://127.0.0.1:{port}/");
    EngineHost.reset();
    FirstScene.build(args.Contains("--pony"), args.Contains("--advanced"));

    var commands = 0;
    string line;
    while ((line = Console.ReadLine()) != null) {
      var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
      if (words.Length == 0) continue;
      commands++;
      switch (words[0]) {
        case "frames": frames(int.Parse(words[1])); break;
        case "key": key(words[1], words[2] == "down"); break;
        case "tap":
          var name = string.Join(" ", words.Skip(1));
          var go = UIHost.find(name);
          Console.WriteLine(go && UIHost.tap(go) ? $"tapped {go.name}" : $"nothing to tap named {name}");
          break;
        case "screen": printScreen(); break;
        case "quit":
          if (online) server.stop();
          return 0;
        default: Console.WriteLine($"unknown command: {line}"); break;
      }
    }
    if (commands == 0) {
      frames(5 * 60);
      printScreen();
    }
    if (online) server.stop();
    return 0;
  }

  static InputDevice pad;

  static void key(string name, bool down) {
    if (Enum.TryParse<KeyCode>(name, out var k)) EngineHost.key(k, down);
    else {
      if (pad == null) InputManager.AttachDevice(pad = new InputDevice());
      pad.press(Enum.Parse<InputControlType>(name), down);
    }
  }

  /// <summary>Frames at the device's pace, so servers and real-time clocks keep up.</summary>
  static void frames(int n) {
    var watch = System.Diagnostics.Stopwatch.StartNew();
    for (var i = 1; i <= n; i++) {
      EngineHost.frame();
      var ahead = i * 1000 / 60 - (int) watch.ElapsedMilliseconds;
      if (ahead > 0) System.Threading.Thread.Sleep(ahead);
    }
  }

  static int freePort() {
    var l = new TcpListener(IPAddress.Loopback, 0);
    l.Start();
    var port = ((IPEndPoint) l.LocalEndpoint).Port;
    l.Stop();
    return port;
  }

  /// <summary>The active panels of the canvas, with their active texts and buttons.</summary>
  static void printScreen() {
    foreach (Transform panel in FirstScene.canvas.transform) {
      var texts = panel.GetComponentsInChildren<Text>();
      var buttons = panel.GetComponentsInChildren<UIClickForwarder>();
      if (!panel.gameObject.activeSelf || texts.Length + buttons.Length == 0) continue;
      Console.WriteLine($"[{panel.name}]");
      foreach (var t in texts) Console.WriteLine($"  text: {t.text}");
      foreach (var b in buttons) Console.WriteLine($"  button: {b.name}");
    }
    var console = UIHost.find("DConsole/Commands");
    if (console) {
      Console.WriteLine("[DConsole]");
      foreach (Transform g in console.transform) foreach (Transform c in g) Console.WriteLine($"  entry: {g.name}/{c.name}");
    }
    var cursor = FirstScene.canvas.transform.Find("Cursor");
    if (cursor && cursor.gameObject.activeInHierarchy) Console.WriteLine($"cursor: {(Vector2) cursor.position}");
    foreach (var car in UnityEngine.Object.FindObjectsOfType<Assets.Code.BaseCar>())
      Console.WriteLine($"car: {car.name} {car.driveModeForSounds}, velocity {car.body.velocity}");
    foreach (var s in UnityEngine.Object.FindObjectsOfType<Spine.Unity.SkeletonAnimation>())
      Console.WriteLine($"spine: {s.name} shows {string.Join(", ", s.skeleton.Slots.Where(x => x.Attachment != null).Select(x => $"{x.Data.Name} {new Color(x.R, x.G, x.B)}"))}");
    foreach (var b in UIHost.guiBoxes) Console.WriteLine($"gui box: {b.position} {b.color}");
    foreach (var p in UnityEngine.Object.FindObjectsOfType<Assets.Code.Ads.GreedyGame.GreedyGameNativeAd>())
      Console.WriteLine($"ad placement: {p.name}");
    foreach (var a in UnityEngine.Object.FindObjectsOfType<AudioSource>())
      if (a.isPlaying) Console.WriteLine($"audio: {a.clip.name}, volume {a.volume:0.##}{(a.mute ? ", muted" : "")}");
  }
}
