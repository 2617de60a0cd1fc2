// Stand-in for the DOTween tweening plug-in (DG.Tweening): tweens, sequences, eases and loops that really
// interpolate on the player loop, run by a hidden MonoBehaviour; only the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
  public delegate void TweenCallback();

  /// <summary>
  /// Only six of DOTween's many eases exist here, and Unset or any ease without its own case in
  /// Eases.eval runs the OutQuad curve.
  /// </summary>
  public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, OutBounce }
  public enum UpdateType { Normal, Late, Fixed }
  /// <summary>
  /// DOTween also has an Incremental loop type and more rotate modes than Fast; this stub has only
  /// the members listed.
  /// </summary>
  public enum LoopType { Restart, Yoyo }
  public enum RotateMode { Fast }
  public enum PathType { Linear, CatmullRom }
  public enum PathMode { Ignore, Full3D }

  public abstract class Tween {
    internal float duration, delay, position, delayLeft;
    internal int loops = 1;
    internal LoopType loopType;
    internal Ease ease = Ease.OutQuad;
    internal UpdateType updateType;
    internal bool independent, playing = true, backwards, autoKill = true, killed, started, inSequence;
    internal TweenCallback onComplete;
    internal object target;

    internal float fullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

    protected Tween() { TweenRunner.add(this); }

    // Start values are read when the tween first moves, like DOTween does after the delay.
    internal virtual void startup() { started = true; }
    internal abstract void apply(float inLoop, float eased);

    internal void goTo(float pos) {
      if (!started) startup();
      position = Mathf.Clamp(pos, 0, fullDuration);
      if (duration <= 0) { apply(0, 1); return; }
      var loop = (int) Math.Floor(position / duration);
      var inLoop = position - loop * duration;
      if (loops >= 0 && loop >= loops) { loop = loops - 1; inLoop = duration; }
      if (loopType == LoopType.Yoyo && loop % 2 == 1) inLoop = duration - inLoop;
      apply(inLoop, Eases.eval(ease, inLoop / duration));
    }

    internal void tick(float dt) {
      if (killed || !playing || inSequence) return;
      if (!backwards && delayLeft > 0) {
        delayLeft -= dt;
        if (delayLeft > 0) return;
        dt = -delayLeft;
        delayLeft = 0;
      }
      var next = position + (backwards ? -dt : dt);
      if (!backwards && next >= fullDuration) {
        goTo(fullDuration);
        playing = false;
        onComplete?.Invoke();
        if (autoKill) Kill();
      }
      else if (backwards && next <= 0) {
        goTo(0);
        playing = false;
      }
      else goTo(next);
    }

    internal void Kill() => killed = true;
    internal void playBackwards() { playing = true; backwards = true; }
    internal void rewind() { playing = false; backwards = false; delayLeft = delay; if (started) goTo(0); }
  }

  public class Tweener : Tween { 
    internal Tweener() { }
    internal override void apply(float inLoop, float eased) { }
    internal virtual void from() { }
  }

  // A value tween: reads the start value when it starts, sets getter→end value eased over its duration.
  public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : new() {
    public TPlugOptions plugOptions = new TPlugOptions();
    readonly Func<T1> getter;
    readonly Action<T1> setter;
    readonly Func<T1, TPlugOptions, float, T1> lerp;
    T1 startValue;

    internal TweenerCore(Func<T1> getter, Action<T1> setter, float duration, Func<T1, TPlugOptions, float, T1> lerp) {
      this.getter = getter; this.setter = setter; this.duration = duration; this.lerp = lerp;
    }

    internal override void startup() {
      base.startup();
      if (!isFrom) startValue = getter();
    }

    internal override void apply(float inLoop, float eased) => setter(lerp(startValue, plugOptions, isFrom ? 1 - eased : eased));

    // From: the target jumps to the end value and the tween runs back to the value it had.
    bool isFrom;
    internal override void from() {
      startValue = getter();
      isFrom = true;
      setter(lerp(startValue, plugOptions, 1));
    }
  }

  public sealed class Sequence : Tween {
    readonly List<(Tween tween, float start)> items = new List<(Tween, float)>();
    float lastPos;

    internal Sequence() { ease = Ease.Linear; }

    internal void append(Tween t) {
      t.inSequence = true;
      items.Add((t, duration + t.delay));
      duration += t.delay + t.fullDuration;
    }

    internal void appendInterval(float interval) => duration += interval;

    // Moving forward, the started children are set in order; moving back, in reverse order, so the
    // earliest child ends up at its start.
    internal override void apply(float inLoop, float eased) {
      var pos = eased * duration;
      var forward = pos >= lastPos;
      lastPos = pos;
      for (var i = 0; i < items.Count; i++) {
        var (t, start) = items[forward ? i : items.Count - 1 - i];
        if (forward && pos < start && !t.started) continue;
        if (!forward && !t.started) continue;
        t.goTo(pos - start);
      }
    }
  }

  public static class DOTween {
    public static Sequence Sequence() => new Sequence();
  }

  static class Eases {
    internal static float eval(Ease ease, float t) {
      switch (ease) {
        case Ease.Linear: return t;
        case Ease.InQuad: return t * t;
        case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
        case Ease.OutBounce: return bounce(t);
        default: return 1 - (1 - t) * (1 - t);
      }
    }

    static float bounce(float t) {
      if (t < 1 / 2.75f) return 7.5625f * t * t;
      if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
      if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
      t -= 2.625f / 2.75f;
      return 7.5625f * t * t + 0.984375f;
    }
  }

  // The hidden object that moves every tween on the player loop; made again after the scene it lived in is gone.
  class TweenRunner : MonoBehaviour {
    static TweenRunner instance;
    static readonly List<Tween> tweens = new List<Tween>();

    internal static void add(Tween t) {
      if (!instance) {
        tweens.Clear();
        var go = new GameObject("[DOTween]");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<TweenRunner>();
      }
      tweens.Add(t);
    }

    static void run(UpdateType type) {
      foreach (var t in tweens.ToArray()) {
        if (t.updateType != type) continue;
        t.tick(type == UpdateType.Fixed ? Time.fixedDeltaTime : t.independent ? Time.unscaledDeltaTime : Time.deltaTime);
      }
      tweens.RemoveAll(t => t.killed);
    }

    // Kills the target's tweens; how many.
    internal static int kill(object target) {
      var killed = 0;
      foreach (var t in tweens) if (!t.killed && t.target == target) { t.Kill(); killed++; }
      return killed;
    }

    void Update() => run(UpdateType.Normal);
    void LateUpdate() => run(UpdateType.Late);
    void FixedUpdate() => run(UpdateType.Fixed);
  }

  public static class TweenSettingsExtensions {
    public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
    public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
    public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween {
      t.loops = loops; t.loopType = loopType; return t;
    }
    public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = t.delayLeft = delay; return t; }
    public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween { t.updateType = updateType; return t; }
    public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independent = isIndependentUpdate; return t; }
    public static T From<T>(this T t) where T : Tweener { t.from(); return t; }
    public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    public static Sequence Append(this Sequence s, Tween t) { s.append(t); return s; }
    public static Sequence AppendInterval(this Sequence s, float interval) { s.appendInterval(interval); return s; }
  }

  public static class TweenExtensions {
    public static T Play<T>(this T t) where T : Tween { t.playing = true; t.backwards = false; return t; }
    public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
  }

  public static class ShortcutExtensions {
    public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
      new TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions>(() => target.localPosition, v => target.localPosition = v,
        duration, (s, o, t) => Vector3.LerpUnclamped(s, endValue, t)) { target = target };

    public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
      new TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions>(() => target.localScale, v => target.localScale = v,
        duration, (s, o, t) => Vector3.LerpUnclamped(s, endValue, t)) { target = target };

    // Fast: each angle turns the shortest way to the end value.
    public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
      new TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions>(() => target.eulerAngles, v => target.eulerAngles = v,
        duration, (s, o, t) => new Vector3(Mathf.LerpAngle(s.x, endValue.x, t), Mathf.LerpAngle(s.y, endValue.y, t),
          Mathf.LerpAngle(s.z, endValue.z, t))) { target = target };

    // Moves through the waypoints, each segment taking an equal share of the time; a closed path runs back to the start.
    public static TweenerCore<Vector3, Plugins.Core.PathCore.Path, Plugins.Options.PathOptions> DOLocalPath(
      this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
      PathMode pathMode = PathMode.Full3D, int resolution = 10
    ) => new TweenerCore<Vector3, Plugins.Core.PathCore.Path, Plugins.Options.PathOptions>(
      () => target.localPosition, v => target.localPosition = v, duration,
      (s, o, t) => Plugins.Core.PathCore.Path.point(s, path, o.isClosedPath, pathType, t)) { target = target };

    /// <summary>
    /// The complete argument is ignored, so tweens are only killed where they stand; in DOTween,
    /// passing true first sends each tween to its end, with its callbacks, before killing it.
    /// </summary>
    public static int DOKill(this Component target, bool complete = false) => TweenRunner.kill(target);
  }
}

namespace DG.Tweening.Plugins.Options {
  public enum OrientType { None, ToPath, LookAtTransform, LookAtPosition }
  public struct VectorOptions { }
  public struct PathOptions {
    public bool isClosedPath;
    /// <summary>
    /// orientType is never read, so a path tween here never turns its target, while DOTween's
    /// ToPath and look-at modes rotate it as it moves.
    /// </summary>
    public OrientType orientType;
  }
}

namespace DG.Tweening.Plugins.Core.PathCore {
  public class Path {
    // The point at t (0..1) along start → waypoints (→ start when closed).
    internal static Vector3 point(Vector3 start, Vector3[] wps, bool closed, PathType type, float t) {
      var pts = new List<Vector3> { start };
      pts.AddRange(wps);
      if (closed) pts.Add(start);
      var segments = pts.Count - 1;
      if (segments < 1) return start;
      // t is split by segment count, so a short segment is crossed as slowly as a long one;
      // DOTween instead spaces the move by path length, measured at the given resolution, for an
      // even speed, and resolution and pathMode are unused here.
      var f = Mathf.Clamp01(t) * segments;
      var i = Math.Min((int) f, segments - 1);
      var u = f - i;
      if (type == PathType.Linear) return Vector3.LerpUnclamped(pts[i], pts[i + 1], u);
      var p0 = pts[Math.Max(i - 1, 0)];
      var p3 = pts[Math.Min(i + 2, pts.Count - 1)];
      var p1 = pts[i];
      var p2 = pts[i + 1];
      return 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * u * u + (3 * p1 - p0 - 3 * p2 + p3) * u * u * u);
    }
  }
}
