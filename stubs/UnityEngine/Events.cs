// Stand-in for the Unity engine's UnityEvent family (runtime listeners only; persistent listeners are not kept).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
  public delegate void UnityAction();
  public delegate void UnityAction<T0>(T0 arg0);
  public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
  public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

  [Serializable]
  public abstract class UnityEventBase {
    [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();

    internal void add(Delegate d) => listeners.Add(d);
    internal void remove(Delegate d) => listeners.RemoveAll(x => x.Equals(d));
    public void RemoveAllListeners() => listeners.Clear();
    internal Delegate[] snapshot() => listeners.ToArray();
    /// <summary>
    /// Always 0 in this stub, unlike Unity, where this counts the listeners set up in the Inspector
    /// and saved with the event.
    /// </summary>
    public int GetPersistentEventCount() => 0;
  }

  [Serializable]
  public class UnityEvent : UnityEventBase {
    public void AddListener(UnityAction call) => add(call);
    public void RemoveListener(UnityAction call) => remove(call);
    public void Invoke() { foreach (UnityAction d in snapshot()) d(); }
  }

  [Serializable]
  public class UnityEvent<T0> : UnityEventBase {
    public void AddListener(UnityAction<T0> call) => add(call);
    public void RemoveListener(UnityAction<T0> call) => remove(call);
    public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in snapshot()) d(arg0); }
  }

  [Serializable]
  public class UnityEvent<T0, T1> : UnityEventBase {
    public void AddListener(UnityAction<T0, T1> call) => add(call);
    public void RemoveListener(UnityAction<T0, T1> call) => remove(call);
    public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> d in snapshot()) d(arg0, arg1); }
  }
}
