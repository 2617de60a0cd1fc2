// Stand-in for the Unity engine's player loop: MonoBehaviour messages called by name, coroutines, deferred destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public class YieldInstruction { }

  public sealed class Coroutine : YieldInstruction {
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal object wait;
    internal int yieldFrame;
    internal double resumeAt;
    internal bool done;
    internal Coroutine() { }
  }

  public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }
  public sealed class WaitForFixedUpdate : YieldInstruction { }
  public sealed class WaitForEndOfFrame : YieldInstruction { }

  public abstract class CustomYieldInstruction : IEnumerator {
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public virtual void Reset() { }
  }

  public class WaitForSecondsRealtime : CustomYieldInstruction {
    public float waitTime { get; set; }
    float until = -1;
    public WaitForSecondsRealtime(float time) { waitTime = time; }
    public override bool keepWaiting {
      get {
        if (until < 0) until = Time.realtimeSinceStartup + waitTime;
        if (Time.realtimeSinceStartup < until) return true;
        until = -1;
        return false;
      }
    }
  }

  public sealed class WaitUntil : CustomYieldInstruction {
    readonly Func<bool> predicate;
    public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    public override bool keepWaiting => !predicate();
  }

  public sealed class WaitWhile : CustomYieldInstruction {
    readonly Func<bool> predicate;
    public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    public override bool keepWaiting => predicate();
  }

  static class PlayerLoop {
    static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<(Object obj, double at)> pendingDestroys = new List<(Object, double)>();
    static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

    // --- messages ---
    static MethodInfo[] methods(Type type, string name) {
      if (methodCache.TryGetValue((type, name), out var res)) return res;
      var list = new List<MethodInfo>();
      for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType) {
        foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m)) list.Add(m);
        }
      }
      return methodCache[(type, name)] = list.ToArray();
    }

    // Calls the message `name` on `target` like Unity: with the argument if the method takes one, else without.
    // Exceptions are logged, as Unity does. Returns whether the target has such a method.
    internal static bool message(Object target, string name, object arg) => invoke(target, name, arg, out _);

    static bool invoke(Object target, string name, object arg, out object result) {
      result = null;
      var ms = methods(target.GetType(), name);
      var zero = ms.FirstOrDefault(x => x.GetParameters().Length == 0);
      var one = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (arg == null
        ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
      var m = arg == null ? zero ?? one : one ?? zero;
      if (m == null) return false;
      try { result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
      catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
      return true;
    }

    // --- lifecycle ---
    internal static void register(MonoBehaviour mb) => behaviours.Add(mb);

    internal static void activate(MonoBehaviour mb) {
      if (!mb.awoken) {
        mb.awoken = true;
        message(mb, "Awake", null);
        if (!Object.alive(mb) || !mb.gameObject.activeInHierarchy) return;
      }
      if (mb.enabledRaw) message(mb, "OnEnable", null);
    }

    internal static void deactivate(MonoBehaviour mb) {
      if (mb.enabledRaw && mb.awoken) message(mb, "OnDisable", null);
      stopAllCoroutines(mb);
    }

    internal static void destroyed(MonoBehaviour mb) {
      stopAllCoroutines(mb);
      if (mb.awoken) message(mb, "OnDestroy", null);
    }

    internal static void scriptableCreated(ScriptableObject so) {
      message(so, "Awake", null);
      message(so, "OnEnable", null);
    }

    static bool runnable(MonoBehaviour mb) => Object.alive(mb) && mb.awoken && mb.enabledRaw && mb.gameObject.activeInHierarchy;

    static void ensureStarted(MonoBehaviour mb) {
      if (mb.started) return;
      mb.started = true;
      if (invoke(mb, "Start", null, out var r) && r is IEnumerator e) startCoroutine(mb, e);
    }

    static void runStarts() {
      foreach (var mb in behaviours.ToArray()) if (runnable(mb) && !mb.started) ensureStarted(mb);
    }

    static void pass(string name) {
      foreach (var mb in behaviours.ToArray()) {
        if (!runnable(mb)) continue;
        ensureStarted(mb);
        if (runnable(mb)) message(mb, name, null);
      }
    }

    // --- frames ---
    internal static void frame(float dt) {
      Time.beginFrame(dt);
      InControl.InputManager.update();
      runStarts();
      while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-6) fixedStepInner();
      runStarts();
      pass("Update");
      resume(c => !(c.wait is WaitForFixedUpdate || c.wait is WaitForEndOfFrame), true);
      pass("LateUpdate");
      render();
      // OnGUI runs once per frame here, unlike Unity, which calls it once per GUI event, at least
      // for layout and for repaint in each frame.
      pass("OnGUI");
      resume(c => c.wait is WaitForEndOfFrame, false);
      processDestroys();
    }

    // Rendering: each enabled camera that sees an object with an enabled renderer (the object's
    // position inside the camera's view) sends OnWillRenderObject to the object's scripts.
    static void render() {
      Camera[] cameras = null;
      foreach (var mb in behaviours.ToArray()) {
        if (!runnable(mb) || methods(mb.GetType(), "OnWillRenderObject").Length == 0) continue;
        if (!mb.GetComponents<Renderer>().Any(r => r.enabled)) continue;
        cameras ??= GameObject.allActive().SelectMany(o => o.GetComponents<Camera>()).Where(c => c.enabled).ToArray();
        foreach (var cam in cameras) {
          var v = cam.WorldToViewportPoint(mb.transform.position);
          if (v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1 && runnable(mb)) message(mb, "OnWillRenderObject", null);
        }
      }
    }

    internal static void fixedStep() {
      runStarts();
      Time.timeD = Math.Max(Time.timeD, Time.fixedTimeD + Time.fixedDeltaTime);
      fixedStepInner();
      processDestroys();
    }

    static void fixedStepInner() {
      Time.fixedTimeD += Time.fixedDeltaTime;
      Time.inFixedStep = true;
      try {
        var watch = System.Diagnostics.Stopwatch.StartNew();
        pass("FixedUpdate");
        Physics2D.simulate(Time.fixedDeltaTime);
        Time.extraRealtimeD += watch.Elapsed.TotalSeconds + EngineHost.physicsStepRealtime;
        resume(c => c.wait is WaitForFixedUpdate, false);
      } finally { Time.inFixedStep = false; }
    }

    // --- coroutines ---
    internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine) {
      var c = new Coroutine { owner = owner, routine = routine };
      coroutines.Add(c);
      step(c);
      return c;
    }

    static void step(Coroutine c) {
      while (!c.done) {
        bool more;
        try { more = c.routine.MoveNext(); }
        catch (Exception e) { Debug.LogException(e); more = false; }
        if (c.done) return;
        if (!more) { finish(c); return; }
        var y = c.routine.Current;
        c.yieldFrame = Time.frameCount;
        if (y is IEnumerator e2) y = startCoroutine(c.owner, e2);
        c.wait = y;
        if (y is WaitForSeconds w) c.resumeAt = Time.timeD + w.seconds;
        if (y is Coroutine child && child.done) continue;
        return;
      }
    }

    static void finish(Coroutine c) {
      c.done = true;
      coroutines.Remove(c);
      foreach (var parent in coroutines.Where(p => p.wait == c).ToArray()) step(parent);
    }

    static void resume(Func<Coroutine, bool> ready, bool nextFrameOnly) {
      foreach (var c in coroutines.ToArray()) {
        if (c.done || c.wait is Coroutine || !ready(c)) continue;
        if (nextFrameOnly && c.yieldFrame >= Time.frameCount) continue;
        if (c.wait is WaitForSeconds && Time.timeD + 1e-6 < c.resumeAt) continue;
        step(c);
      }
    }

    internal static void stopCoroutine(Coroutine c) {
      if (c == null) return;
      c.done = true;
      coroutines.Remove(c);
    }

    internal static void stopCoroutine(MonoBehaviour owner, IEnumerator routine) {
      foreach (var c in coroutines.Where(c => c.owner == owner && c.routine == routine).ToArray()) stopCoroutine(c);
    }

    internal static void stopAllCoroutines(MonoBehaviour owner) {
      foreach (var c in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToArray()) stopCoroutine(c);
    }

    // --- destroy ---
    internal static void scheduleDestroy(Object obj, float delay) => pendingDestroys.Add((obj, Time.timeD + delay));

    internal static void processDestroys() {
      while (true) {
        var due = pendingDestroys.Where(p => p.at <= Time.timeD + 1e-9).ToArray();
        if (due.Length == 0) break;
        pendingDestroys.RemoveAll(p => p.at <= Time.timeD + 1e-9);
        foreach (var (obj, _) in due) if (Object.alive(obj)) obj.destroyNow();
      }
      behaviours.RemoveAll(b => b.destroyed);
    }

    internal static void reset() {
      foreach (var r in Transform.roots.ToArray()) if (Object.alive(r)) r.gameObject.destroyNow();
      Transform.roots.Clear();
      behaviours.Clear();
      coroutines.Clear();
      pendingDestroys.Clear();
    }

    internal static void destroyScene() {
      foreach (var r in Transform.roots.ToArray()) if (Object.alive(r) && !r.gameObject.dontDestroyOnLoad) r.gameObject.destroyNow();
      pendingDestroys.RemoveAll(p => !Object.alive(p.obj));
      behaviours.RemoveAll(b => b.destroyed);
    }
  }
}
