// Stand-in for the Unity engine's Transform and RectTransform: the object hierarchy with local and world placement.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public enum Space { World = 0, Self = 1 }

  public class Transform : Component, IEnumerable {
    internal static readonly List<Transform> roots = new List<Transform>();
    internal readonly List<Transform> children = new List<Transform>();
    Transform _parent;
    Vector3 _localPosition;
    Quaternion _localRotation = Quaternion.identity;
    Vector3 _localScale = Vector3.one;

    internal Transform() { }

    internal void copyLocal(Transform src) {
      _localPosition = src._localPosition;
      _localRotation = src._localRotation;
      _localScale = src._localScale;
      if (this is RectTransform d && src is RectTransform s) d.copyRect(s);
    }

    // Takes the place of another transform of the same object (AddComponent<RectTransform>).
    internal void replace(Transform old) {
      copyLocal(old);
      _parent = old._parent;
      var siblings = _parent == null ? roots : _parent.children;
      siblings[siblings.IndexOf(old)] = this;
      children.AddRange(old.children);
      foreach (var c in children) c._parent = this;
      old.children.Clear();
      old.destroyed = true;
    }

    // --- hierarchy ---
    public Transform parent { get => _parent; set => SetParent(value, true); }
    public Transform root => _parent == null ? this : _parent.root;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    /// <summary>
    /// Enumerates a copy of the child list, so reparenting or removing children during the loop
    /// still visits each original child, unlike Unity, which walks the live list by index.
    /// </summary>
    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

    public void SetParent(Transform parent) => SetParent(parent, true);
    public void SetParent(Transform parent, bool worldPositionStays) {
      if (parent == _parent) return;
      GameObject.changeActivation(gameObject, () => setParentRaw(parent, worldPositionStays));
    }

    internal void setParentRaw(Transform parent, bool worldPositionStays) {
      var pos = position; var rot = rotation; var scale = lossyScale;
      detach();
      _parent = parent;
      (parent == null ? roots : parent.children).Add(this);
      if (worldPositionStays) {
        position = pos;
        rotation = rot;
        var ps = parent == null ? Vector3.one : parent.lossyScale;
        _localScale = new Vector3(div(scale.x, ps.x), div(scale.y, ps.y), div(scale.z, ps.z));
      }
    }
    static float div(float a, float b) => b == 0 ? a : a / b;

    internal void detach() {
      if (_parent == null) roots.Remove(this); else _parent.children.Remove(this);
      _parent = null;
    }

    List<Transform> siblings => _parent == null ? roots : _parent.children;
    public int GetSiblingIndex() => siblings.IndexOf(this);
    public void SetSiblingIndex(int index) {
      var s = siblings;
      s.Remove(this);
      s.Insert(Mathf.Clamp(index, 0, s.Count), this);
    }
    public void SetAsLastSibling() => SetSiblingIndex(siblings.Count);
    public void SetAsFirstSibling() => SetSiblingIndex(0);

    public Transform Find(string n) {
      var t = this;
      foreach (var part in n.Split('/')) {
        t = t.children.FirstOrDefault(c => c.name == part);
        if (t == null) return null;
      }
      return t;
    }

    public bool IsChildOf(Transform parent) {
      for (var t = this; t != null; t = t._parent) if (t == parent) return true;
      return false;
    }

    // --- local ---
    public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
    public Quaternion localRotation { get => _localRotation; set => _localRotation = value.normalized; }
    public Vector3 localScale { get => _localScale; set => _localScale = value; }
    public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }

    // --- world ---
    public Matrix4x4 localToWorldMatrix {
      get {
        var m = Matrix4x4.TRS(_localPosition, _localRotation, _localScale);
        return _parent == null ? m : _parent.localToWorldMatrix * m;
      }
    }
    public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

    public Vector3 position {
      get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
      set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
    }
    public Quaternion rotation {
      get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
      set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

    public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
    public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
    public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

    public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
    public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
    public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);
    public Vector3 TransformDirection(Vector3 d) => rotation * d;
    public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
    public Vector3 TransformVector(Vector3 v) => localToWorldMatrix.MultiplyVector(v);
    public Vector3 InverseTransformVector(Vector3 v) => worldToLocalMatrix.MultiplyVector(v);

    // --- motion ---
    public void Translate(Vector3 translation) => Translate(translation, Space.Self);
    public void Translate(Vector3 translation, Space relativeTo) =>
      position += relativeTo == Space.World ? translation : TransformDirection(translation);
    public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
    public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

    public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
    public void Rotate(Vector3 eulers, Space relativeTo) {
      var q = Quaternion.Euler(eulers);
      if (relativeTo == Space.Self) localRotation = _localRotation * q;
      else rotation = q * rotation;
    }
    public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
    public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
    public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
    public void Rotate(Vector3 axis, float angle, Space relativeTo) {
      if (relativeTo == Space.Self) localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
      else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
    }

    public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
    public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
    public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
    public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
      var dir = worldPosition - position;
      if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, worldUp);
    }
  }

  public sealed class RectTransform : Transform {
    public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    Vector2 _sizeDelta = new Vector2(100, 100);
    // A new size is told to the object's behaviours, as Unity does.
    public Vector2 sizeDelta {
      get => _sizeDelta;
      set {
        if (_sizeDelta == value) return;
        _sizeDelta = value;
        foreach (var c in gameObject.components.ToArray())
          if (c is MonoBehaviour mb && mb.isActiveAndEnabled) PlayerLoop.message(mb, "OnRectTransformDimensionsChange", null);
      }
    }

    internal RectTransform() { }

    internal void copyRect(RectTransform s) {
      anchorMin = s.anchorMin; anchorMax = s.anchorMax; pivot = s.pivot; _sizeDelta = s._sizeDelta;
    }

    Rect parentRect => parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);

    // The anchor reference point in the parent's local space: where anchoredPosition (0,0) lies.
    Vector2 anchorReference {
      get {
        var pr = parentRect;
        var a = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
        return pr.min + Vector2.Scale(a, pr.size);
      }
    }

    public Vector2 anchoredPosition {
      get => (Vector2) localPosition - anchorReference;
      set { var p = value + anchorReference; localPosition = new Vector3(p.x, p.y, localPosition.z); }
    }

    public Rect rect {
      get {
        var size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, parentRect.size);
        return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
      }
    }
  }
}
