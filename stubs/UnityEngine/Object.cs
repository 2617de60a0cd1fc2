// Stand-in for the Unity engine's base object (UnityEngine.Object): identity, destroyed-is-null, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  [Flags]
  public enum HideFlags {
    None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
    DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
  }

  public class Object {
    static int lastId;
    int id = ++lastId;
    internal bool destroyed;
    string _name = "";

    /// <summary>
    /// After Destroy the name can still be read and set in this stub, unlike Unity, which throws
    /// MissingReferenceException when a destroyed object's name is used.
    /// </summary>
    public virtual string name { get => _name; set => _name = value; }
    public HideFlags hideFlags { get; set; }
    public int GetInstanceID() => id;
    public override string ToString() => $"{name} ({GetType().FullName})";
    public override int GetHashCode() => id;
    public override bool Equals(object other) => other is Object o ? this == o : other == null && !alive(this);

    internal static bool alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
    public static implicit operator bool(Object o) => alive(o);
    public static bool operator ==(Object a, Object b) {
      if (ReferenceEquals(a, b)) return true;
      if (ReferenceEquals(a, null)) return !alive(b);
      if (ReferenceEquals(b, null)) return !alive(a);
      return false;
    }
    public static bool operator !=(Object a, Object b) => !(a == b);

    // --- Instantiate ---
    public static Object Instantiate(Object original) => Cloner.clone(original, null, null, null, true);
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
      Cloner.clone(original, position, rotation, null, true);
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
      Cloner.clone(original, position, rotation, parent, true);
    public static Object Instantiate(Object original, Transform parent) => Cloner.clone(original, null, null, parent, false);
    public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
      Cloner.clone(original, null, null, parent, instantiateInWorldSpace);
    public static T Instantiate<T>(T original) where T : Object => (T) Cloner.clone(original, null, null, null, true);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
      (T) Cloner.clone(original, position, rotation, null, true);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
      (T) Cloner.clone(original, position, rotation, parent, true);
    public static T Instantiate<T>(T original, Transform parent) where T : Object =>
      (T) Cloner.clone(original, null, null, parent, false);
    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
      (T) Cloner.clone(original, null, null, parent, worldPositionStays);

    internal Object cloneShell() {
      var c = (Object) MemberwiseClone();
      c.id = ++lastId;
      c.destroyed = false;
      return c;
    }

    // --- Destroy ---
    public static void Destroy(Object obj) => Destroy(obj, 0f);
    public static void Destroy(Object obj, float t) {
      if (alive(obj)) PlayerLoop.scheduleDestroy(obj, t);
    }
    public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
    /// <summary>
    /// allowDestroyingAssets is ignored, so any live object is destroyed at once, unlike Unity,
    /// which refuses to destroy an asset unless it is true.
    /// </summary>
    public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) {
      if (alive(obj)) obj.destroyNow();
    }

    internal virtual void destroyNow() {
      if (this is ScriptableObject so) {
        PlayerLoop.message(so, "OnDisable", null);
        PlayerLoop.message(so, "OnDestroy", null);
      }
      destroyed = true;
    }

    /// <summary>
    /// An object under a parent marks its whole root here, unlike Unity, which applies
    /// DontDestroyOnLoad only to root objects and their components and logs a warning otherwise.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) {
      var go = target as GameObject ?? (target as Component)?.gameObject;
      if (go) go.transform.root.gameObject.dontDestroyOnLoad = true;
    }

    // --- Find ---
    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
    public static Object[] FindObjectsOfType(Type type) {
      var res = new List<Object>();
      foreach (var go in GameObject.allActive()) {
        if (type.IsInstanceOfType(go)) res.Add(go);
        foreach (var c in go.components) if (alive(c) && type.IsInstanceOfType(c)) res.Add(c);
      }
      return res.ToArray();
    }
  }

  // Copies objects for Instantiate: GameObject hierarchies with their components, or a single asset-like object.
  static class Cloner {
    internal static Object clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldStays) {
      if (!Object.alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
      var go = original as GameObject ?? (original as Component)?.gameObject;
      if (go == null) {
        var copy = original.cloneShell();
        copyFields(original, copy, new Dictionary<Object, Object>());
        copy.name = original.name + "(Clone)";
        if (copy is ScriptableObject so) PlayerLoop.scriptableCreated(so);
        return copy;
      }
      var map = new Dictionary<Object, Object>();
      var root = shell(go, map);
      foreach (var pair in map.ToList()) {
        if (pair.Key is Component c && !(c is Transform)) copyFields(c, (Component) pair.Value, map);
      }
      root.name = go.name + "(Clone)";
      var t = root.transform;
      if (parent != null && !worldStays) t.setParentRaw(parent, false);
      else {
        t.position = go.transform.position;
        t.rotation = go.transform.rotation;
        t.localScale = go.transform.lossyScale;
        if (parent != null) t.setParentRaw(parent, true);
      }
      if (position.HasValue) t.position = position.Value;
      if (rotation.HasValue) t.rotation = rotation.Value;
      root.activateFresh();
      return map[original];
    }

    // Builds the copy of a GameObject subtree, inactive, without messages.
    static GameObject shell(GameObject src, Dictionary<Object, Object> map) {
      var dst = new GameObject(src.name, src.transform is RectTransform, false);
      map[src] = dst;
      map[src.transform] = dst.transform;
      dst.transform.copyLocal(src.transform);
      dst.layer = src.layer;
      dst.tag = src.tag;
      dst.hideFlags = src.hideFlags;
      foreach (var c in src.components) {
        if (c is Transform || !Object.alive(c)) continue;
        map[c] = dst.addRaw(c.GetType());
      }
      foreach (Transform child in src.transform) {
        var cc = shell(child.gameObject, map);
        cc.transform.setParentRaw(dst.transform, false);
      }
      dst.activeSelfRaw = src.activeSelf;
      return dst;
    }

    static readonly Dictionary<Type, List<(FieldInfo f, bool all)>> fieldCache = new Dictionary<Type, List<(FieldInfo, bool)>>();
    static readonly object SKIP = new object();

    static List<(FieldInfo f, bool all)> fieldsOf(Type type) {
      if (fieldCache.TryGetValue(type, out var res)) return res;
      res = new List<(FieldInfo, bool)>();
      for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
             && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType) {
        var standIn = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
          if (!standIn && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
          res.Add((f, standIn));
        }
      }
      fieldCache[type] = res;
      return res;
    }

    // Like Unity's serializer, a game type's serialized field is never null: strings, arrays,
    // lists and [Serializable] classes left null get an empty value, nested ones too.
    internal static void fillSerializedDefaults(object obj, int depth = 0) {
      if (depth > 7) return;
      foreach (var (f, all) in fieldsOf(obj.GetType())) {
        if (all || f.GetValue(obj) != null) continue;
        var t = f.FieldType;
        object v = null;
        if (t == typeof(string)) v = "";
        else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
        else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
        else if (t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                 && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
          v = Activator.CreateInstance(t, true);
          fillSerializedDefaults(v, depth + 1);
        }
        if (v != null) f.SetValue(obj, v);
      }
    }

    static void copyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0) {
      foreach (var (f, all) in fieldsOf(src.GetType())) {
        var v = copyValue(f.GetValue(src), map, all, depth);
        if (v != SKIP) f.SetValue(dst, v);
      }
      if (src is Behaviour b) ((Behaviour) dst).enabledRaw = b.enabled;
      if (src is Object o) ((Object) dst).hideFlags = o.hideFlags;
    }

    static object copyValue(object v, Dictionary<Object, Object> map, bool all, int depth) {
      if (v == null) return null;
      if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
      var t = v.GetType();
      if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
      if (depth > 10) return SKIP;
      if (v is Array a) {
        if (a.Rank != 1) return all ? v : SKIP;
        var r = Array.CreateInstance(t.GetElementType(), a.Length);
        for (var i = 0; i < a.Length; i++) {
          var e = copyValue(a.GetValue(i), map, all, depth + 1);
          r.SetValue(e == SKIP ? null : e, i);
        }
        return r;
      }
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
        var r = (IList) Activator.CreateInstance(t);
        foreach (var e in (IList) v) { var ce = copyValue(e, map, all, depth + 1); r.Add(ce == SKIP ? null : ce); }
        return r;
      }
      // A dictionary field with a parameterless constructor is copied entry by entry into the
      // clone, unlike Unity's serializer, which does not serialize dictionaries, so a clone there
      // does not get the original's entries.
      if (v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null) {
        var r = (IDictionary) Activator.CreateInstance(t);
        foreach (DictionaryEntry e in d) { var ce = copyValue(e.Value, map, all, depth + 1); r[e.Key] = ce == SKIP ? null : ce; }
        return r;
      }
      if (t.IsValueType && t.Namespace != null && t.Namespace.StartsWith("UnityEngine")) return v;
      if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && t.Namespace?.StartsWith("System") != true) {
        var r = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null
          ? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t)
          : Activator.CreateInstance(t, true);
        copyFields(v, r, map, depth + 1);
        return r;
      }
      return all || t.IsValueType ? v : SKIP;
    }
  }
}
