using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Threading;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Concurrent {
  /// <summary>Which clock a delay counts on.</summary>
  public enum TimeScale : byte {
    /// <summary>Time.time, slowed by Time.timeScale.</summary>
    Unity,
    /// <summary>Time.realtimeSinceStartup, not slowed.</summary>
    Realtime,
    /// <summary>Time.fixedTime, counted in fixed steps.</summary>
    FixedUpdate,
    Scaled = Unity, NORMAL = Unity, fixedUpdate = FixedUpdate
  }

  /// <summary>A coroutine running on the player loop that can be stopped.</summary>
  public class Coroutine : CustomYieldInstruction {
    readonly MonoBehaviour behaviour;
    readonly UnityEngine.Coroutine unityCoroutine;

    public bool finished { get; private set; }

    public Coroutine(MonoBehaviour behaviour, IEnumerator enumerator) {
      this.behaviour = behaviour;
      unityCoroutine = behaviour.StartCoroutine(run(enumerator));
    }

    IEnumerator run(IEnumerator enumerator) {
      yield return enumerator;
      finished = true;
    }

    public override bool keepWaiting => !finished;

    public void stop() {
      if (finished) return;
      finished = true;
      if (behaviour) behaviour.StopCoroutine(unityCoroutine);
    }
  }

  /// <summary>Runs code later on the player loop: delays, intervals and other threads' results.</summary>
  public static class ASync {
    class Helper : MonoBehaviour {
      void Update() {
        mainThreadId = Thread.CurrentThread.ManagedThreadId;
        while (mainThreadQueue.TryDequeue(out var a)) a();
        everyFrameSubject.push(F.unit);
      }

      void OnApplicationPause(bool paused) => onAppPauseSubject.push(paused);
      void OnApplicationQuit() => onAppQuitSubject.push(F.unit);
    }

    static readonly ConcurrentQueue<Action> mainThreadQueue = new ConcurrentQueue<Action>();
    /// <summary>The thread that runs the player loop, once it has run.</summary>
    static int mainThreadId = -1;
    static readonly Subject<Unit> everyFrameSubject = new Subject<Unit>();
    /// <summary>Pushes once every frame, from the helper's Update, which it makes sure exists.</summary>
    internal static Subject<Unit> everyFrame { get { var _ = behaviour; return everyFrameSubject; } }
    static readonly Subject<bool> onAppPauseSubject = new Subject<bool>();
    static readonly Subject<Unit> onAppQuitSubject = new Subject<Unit>();
    public static Reactive.IObservable<bool> onAppPause => onAppPauseSubject;
    public static Reactive.IObservable<Unit> onAppQuit => onAppQuitSubject;

    static Helper _behaviour;
    static MonoBehaviour behaviour { get {
      if (!_behaviour) {
        var go = new GameObject("ASync helper");
        UnityEngine.Object.DontDestroyOnLoad(go);
        _behaviour = go.AddComponent<Helper>();
      }
      return _behaviour;
    } }

    public static Coroutine StartCoroutine(IEnumerator enumerator) => new Coroutine(behaviour, enumerator);

    public static Coroutine WithDelay(
      float seconds, Action act, MonoBehaviour behaviour = null, TimeScale timeScale = TimeScale.Unity
    ) => new Coroutine(behaviour ? behaviour : ASync.behaviour, delay(seconds, act, timeScale));

    public static Coroutine WithDelayFixedUpdate(this GameObject go, float seconds, Action act) =>
      WithDelay(seconds, act, go.GetComponent<MonoBehaviour>(), TimeScale.FixedUpdate);

    static IEnumerator delay(float seconds, Action act, TimeScale timeScale) {
      switch (timeScale) {
        case TimeScale.Realtime: yield return new WaitForSecondsRealtime(seconds); break;
        case TimeScale.FixedUpdate:
          var end = Time.fixedTime + seconds;
          while (Time.fixedTime < end) yield return new WaitForFixedUpdate();
          break;
        default: yield return new WaitForSeconds(seconds); break;
      }
      act();
    }

    public static Coroutine AfterXFrames(int frames, Action act) => StartCoroutine(afterFrames(frames, act));

    static IEnumerator afterFrames(int frames, Action act) {
      for (var i = 0; i < frames; i++) yield return null;
      act();
    }

    /// <summary>Calls f every interval, the first time after one interval, until it returns false.</summary>
    public static Coroutine EveryXSeconds(float seconds, Fn<bool> f) => EveryXSeconds(seconds, null, f);

    public static Coroutine EveryXSeconds(float seconds, MonoBehaviour behaviour, Fn<bool> f) =>
      new Coroutine(behaviour ? behaviour : ASync.behaviour, every(() => new WaitForSeconds(seconds), f));

    /// <summary>Calls f every frame, starting next frame, until it returns false.</summary>
    public static Coroutine EveryFrame(this MonoBehaviour behaviour, Fn<bool> f) =>
      new Coroutine(behaviour ? behaviour : ASync.behaviour, every(() => null, f));

    static IEnumerator every(Fn<object> wait, Fn<bool> f) {
      do yield return wait(); while (f());
    }

    /// <summary>Runs at once on the main thread, else on the main thread's next frame.</summary>
    public static void OnMainThread(Action action) {
      if (mainThreadId == -1 || Thread.CurrentThread.ManagedThreadId == mainThreadId) action();
      else mainThreadQueue.Enqueue(action);
    }
  }
}
