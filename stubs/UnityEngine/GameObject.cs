// Stand-in for the Unity engine's GameObject: components, activation, tags, layers, Find and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

  public sealed class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    internal bool activeSelfRaw = true;
    internal bool dontDestroyOnLoad;
    /// <summary>
    /// Any int is stored here, unlike Unity, which logs an error when the layer is outside 0 to 31.
    /// </summary>
    public int layer { get; set; }
    /// <summary>
    /// Any string is stored here, unlike Unity, which throws when the tag is not defined in the
    /// project's tag list.
    /// </summary>
    public string tag { get; set; } = "Untagged";
    public Transform transform { get; private set; }
    public GameObject gameObject => this;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, false, true) { }
    public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)), true) {
      foreach (var t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
    }

    internal GameObject(string name, bool rect, bool active) {
      this.name = name;
      activeSelfRaw = active;
      transform = rect ? new RectTransform() : new Transform();
      transform.gameObject = this;
      components.Add(transform);
      Transform.roots.Add(transform);
    }

    // --- activation ---
    public bool activeSelf => activeSelfRaw;
    public bool activeInHierarchy => activeSelfRaw && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) {
      if (value == activeSelfRaw) return;
      changeActivation(this, () => activeSelfRaw = value);
    }

    internal static void changeActivation(GameObject root, Action change) {
      var objs = new List<GameObject>();
      root.collect(objs);
      var before = objs.Select(o => o.activeInHierarchy).ToArray();
      change();
      for (var i = 0; i < objs.Count; i++) {
        if (objs[i].destroyed) continue;
        var now = objs[i].activeInHierarchy;
        if (!before[i] && now) objs[i].onActivated();
        else if (before[i] && !now) objs[i].onDeactivated();
      }
    }

    // Runs the activation messages of a subtree that was just built inactive (Instantiate).
    internal void activateFresh() {
      var objs = new List<GameObject>();
      collect(objs);
      foreach (var o in objs) if (!o.destroyed && o.activeInHierarchy) o.onActivated();
    }

    internal void collect(List<GameObject> into) {
      into.Add(this);
      foreach (var c in transform.children) c.gameObject.collect(into);
    }

    void onActivated() {
      foreach (var c in components.ToArray()) {
        if (!activeInHierarchy) return;
        if (c is MonoBehaviour mb && alive(mb)) PlayerLoop.activate(mb);
      }
    }

    void onDeactivated() {
      foreach (var c in components.ToArray()) if (c is MonoBehaviour mb && alive(mb)) PlayerLoop.deactivate(mb);
    }

    // --- components ---
    public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

    /// <summary>
    /// DisallowMultipleComponent is not checked in this stub, so a second component of such a type
    /// is added, while Unity refuses it and logs an error.
    /// </summary>
    public Component AddComponent(Type type) {
      foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
        foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 }) {
          if (r != null && !r.IsAbstract && GetComponent(r) == null) AddComponent(r);
        }
      }
      var c = addRaw(type);
      if (c is MonoBehaviour mb && activeInHierarchy) PlayerLoop.activate(mb);
      return c;
    }

    internal Component addRaw(Type type) {
      if (type == typeof(RectTransform)) {
        if (!(transform is RectTransform)) {
          var rt = new RectTransform { gameObject = this };
          rt.replace(transform);
          components[components.IndexOf(transform)] = rt;
          transform = rt;
        }
        return transform;
      }
      if (type == typeof(Transform)) return transform;
      Component c;
      Component.constructing = this;
      try { c = (Component) Activator.CreateInstance(type, true); }
      catch (TargetInvocationException e) { throw e.InnerException; }
      finally { Component.constructing = null; }
      c.gameObject = this;
      Cloner.fillSerializedDefaults(c);
      components.Add(c);
      if (c is MonoBehaviour mb) PlayerLoop.register(mb);
      return c;
    }

    public T GetComponent<T>() {
      foreach (var c in components) if (c is T t && alive(c)) return t;
      return default;
    }
    public Component GetComponent(Type type) {
      foreach (var c in components) if (type.IsInstanceOfType(c) && alive(c)) return c;
      return null;
    }
    public T[] GetComponents<T>() => components.Where(c => alive(c)).OfType<T>().ToArray();
    public Component[] GetComponents(Type type) => components.Where(c => alive(c) && type.IsInstanceOfType(c)).ToArray();
    public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

    public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
    public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
    public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
    public Component GetComponentInChildren(Type type, bool includeInactive) =>
      GetComponentsInChildren(type, includeInactive).FirstOrDefault();
    public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
    public T[] GetComponentsInChildren<T>(bool includeInactive) {
      var objs = new List<GameObject>();
      collect(objs);
      return objs.Where(o => includeInactive || o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToArray();
    }
    public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
      GetComponentsInChildren<Component>(includeInactive).Where(type.IsInstanceOfType).ToArray();

    public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
    public T GetComponentInParent<T>(bool includeInactive) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
    public T[] GetComponentsInParent<T>(bool includeInactive = false) {
      var res = new List<T>();
      for (var t = transform; t != null; t = t.parent) {
        if (includeInactive || t.gameObject.activeInHierarchy) res.AddRange(t.gameObject.GetComponents<T>());
      }
      return res.ToArray();
    }

    // --- tags, find ---
    public bool CompareTag(string tag) => this.tag == tag;

    public static GameObject Find(string name) {
      if (name.Contains('/')) {
        var path = name.TrimStart('/');
        var first = path.Split('/')[0];
        foreach (var r in Transform.roots.ToArray()) {
          if (r.gameObject.activeInHierarchy && r.name == first) {
            var t = path.Length == first.Length ? r : r.Find(path.Substring(first.Length + 1));
            if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
          }
        }
        return null;
      }
      return allActive().FirstOrDefault(o => o.name == name);
    }

    internal static IEnumerable<GameObject> allActive() {
      var objs = new List<GameObject>();
      foreach (var r in Transform.roots.ToArray()) r.gameObject.collect(objs);
      return objs.Where(o => o.activeInHierarchy);
    }

    // --- messages ---
    public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
    public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
    public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
    public void SendMessage(string methodName, object value, SendMessageOptions options) {
      var received = false;
      foreach (var c in components.ToArray()) {
        if (c is MonoBehaviour mb && alive(mb)) received |= PlayerLoop.message(mb, methodName, value);
      }
      if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver!");
    }

    public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
    public void BroadcastMessage(string methodName, object parameter) =>
      BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
    public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
      var objs = new List<GameObject>();
      collect(objs);
      var received = false;
      foreach (var o in objs.Where(o => o.activeInHierarchy)) {
        foreach (var c in o.components.ToArray()) {
          if (c is MonoBehaviour mb && alive(mb)) received |= PlayerLoop.message(mb, methodName, parameter);
        }
      }
      if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError($"BroadcastMessage {methodName} has no receiver!");
    }

    // --- destroy ---
    internal override void destroyNow() {
      if (destroyed) return;
      var wasActive = activeInHierarchy;
      foreach (var child in transform.children.ToArray()) child.gameObject.destroyNow();
      foreach (var c in components.ToArray()) {
        if (c is MonoBehaviour mb && alive(mb)) {
          if (wasActive) PlayerLoop.deactivate(mb);
          PlayerLoop.destroyed(mb);
        }
      }
      foreach (var c in components) c.destroyed = true;
      transform.detach();
      destroyed = true;
    }
  }
}
