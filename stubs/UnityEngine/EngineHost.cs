// The stand-in's own host API (not Unity's): runs the player loop, sets the device, delivers messages, loads scenes.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine {
  public static class EngineHost {
    // Builds the scene of that name in code; called by SceneManager.LoadScene after the old scene is destroyed.
    public static Action<string> onLoadScene;
    // Scene names by build index, for SceneManager.LoadScene(int).
    public static string[] sceneNames = new string[0];
    public static readonly List<string> openedUrls = new List<string>();
    public static bool quitCalled;
    internal static string pendingScene;

    public static void reset(bool keepPlayerPrefs = false) {
      PlayerLoop.reset();
      EventSystems.UIHost.reset();
      Time.reset();
      if (!keepPlayerPrefs) PlayerPrefs.DeleteAll();
      Application.platform = RuntimePlatform.Android;
      Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
      screen(1920, 1080, 320);
      SceneManager.active = new Scene { name = "", buildIndex = 0 };
      SceneManager.reset();
      onLoadScene = null;
      pendingScene = null;
      openedUrls.Clear();
      quitCalled = false;
      Input.reset();
      InControl.InputManager.reset();
      physicsStepRealtime = 0;
      Physics2D.touching.Clear();
      RenderSettings.fogDensity = 0.01f;
    }

    public static void frame(float dt = 1 / 60f) {
      if (pendingScene != null) {
        var name = pendingScene;
        pendingScene = null;
        loadScene(name);
      }
      PlayerLoop.frame(dt);
    }

    public static void frames(int n, float dt = 1 / 60f) {
      for (var i = 0; i < n; i++) frame(dt);
    }

    // One fixed step alone: FixedUpdate of every running behaviour, then the WaitForFixedUpdate coroutines.
    public static void fixedStep() => PlayerLoop.fixedStep();
    // How much longer than measured each fixed step's physics takes in real time (Time.realtimeSinceStartup).
    public static float physicsStepRealtime;

    public static RuntimePlatform platform { set => Application.platform = value; }
    public static NetworkReachability internetReachability { set => Application.internetReachability = value; }

    public static void screen(int w, int h, float dpi = 320) {
      Screen.width = w;
      Screen.height = h;
      Screen.dpi = dpi;
    }

    public static void layerName(int layer, string name) => LayerMask.names[layer] = name;

    // Input: a key held down or released, the device's acceleration.
    public static void key(KeyCode key, bool down) {
      if (down) Input.held.Add(key);
      else Input.held.Remove(key);
    }
    public static Vector3 acceleration { set => Input.acceleration = value; }

    // Whether two colliders touch, for Rigidbody2D.IsTouchingLayers; the collision messages go apart, by sendMessage.
    public static void touching(Collider2D a, Collider2D b, bool value = true) => Physics2D.setTouching(a, b, value);

    // Delivers a message (e.g. "OnTriggerEnter2D" with a Collider2D) to every MonoBehaviour of an active object.
    // Like Unity's physics messages, disabled behaviours get it too.
    public static void sendMessage(GameObject go, string name, object arg = null) {
      if (!go || !go.activeInHierarchy) return;
      foreach (var c in go.components.ToArray()) {
        if (c is MonoBehaviour mb && mb) PlayerLoop.message(mb, name, arg);
      }
    }

    // Loads a scene now: destroys every object not kept by DontDestroyOnLoad, then lets onLoadScene build the new one.
    public static void loadScene(string name) {
      if (onLoadScene == null) {
        Debug.LogError($"Scene '{name}' couldn't be loaded: no EngineHost.onLoadScene.");
        return;
      }
      PlayerLoop.destroyScene();
      SceneManager.active = new Scene { name = name, buildIndex = Math.Max(0, Array.IndexOf(sceneNames, name)) };
      onLoadScene(name);
      SceneManager.loaded();
    }

    internal static string sceneName(int index) => index >= 0 && index < sceneNames.Length ? sceneNames[index] : index.ToString();
  }
}
