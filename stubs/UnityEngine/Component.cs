// Stand-in for the Unity engine's Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public class Component : Object {
    [ThreadStatic] internal static GameObject constructing;

    public Component() { gameObject = constructing; }

    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject?.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public string tag { get => gameObject.tag; set => gameObject.tag = value; }
    public bool CompareTag(string tag) => gameObject.CompareTag(tag);

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public Component GetComponent(Type type) => gameObject.GetComponent(type);
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    public Component[] GetComponents(Type type) => gameObject.GetComponents(type);
    public void GetComponents<T>(List<T> results) => gameObject.GetComponents(results);
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
    public Component GetComponentInChildren(Type type) => gameObject.GetComponentInChildren(type);
    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
    public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
      gameObject.GetComponentsInChildren(type, includeInactive);
    public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);

    internal override void destroyNow() {
      // A Transform is left in place here with no message; Unity refuses to destroy a Transform
      // and logs an error saying to destroy the GameObject instead.
      if (destroyed || this is Transform) return;
      if (this is MonoBehaviour mb) {
        if (gameObject.activeInHierarchy) PlayerLoop.deactivate(mb);
        PlayerLoop.destroyed(mb);
      }
      gameObject.components.Remove(this);
      destroyed = true;
    }
  }

  public class Behaviour : Component {
    internal bool enabledRaw = true;

    public bool enabled {
      get => enabledRaw;
      set {
        if (value == enabledRaw) return;
        enabledRaw = value;
        if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy && mb.awoken) {
          PlayerLoop.message(mb, value ? "OnEnable" : "OnDisable", null);
        }
      }
    }

    public bool isActiveAndEnabled => enabledRaw && gameObject != null && gameObject.activeInHierarchy;
  }

  public class MonoBehaviour : Behaviour {
    internal bool awoken, started;

    public Coroutine StartCoroutine(IEnumerator routine) {
      if (!gameObject.activeInHierarchy) {
        Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
        return null;
      }
      return PlayerLoop.startCoroutine(this, routine);
    }

    public void StopCoroutine(Coroutine routine) => PlayerLoop.stopCoroutine(routine);
    public void StopCoroutine(IEnumerator routine) => PlayerLoop.stopCoroutine(this, routine);
    public void StopAllCoroutines() => PlayerLoop.stopAllCoroutines(this);

    public static void print(object message) => Debug.Log(message);
  }

  public class ScriptableObject : Object {
    public static T CreateInstance<T>() where T : ScriptableObject => (T) CreateInstance(typeof(T));
    public static ScriptableObject CreateInstance(Type type) {
      var so = (ScriptableObject) Activator.CreateInstance(type, true);
      Cloner.fillSerializedDefaults(so);
      so.name = "";
      PlayerLoop.scriptableCreated(so);
      return so;
    }
  }
}
