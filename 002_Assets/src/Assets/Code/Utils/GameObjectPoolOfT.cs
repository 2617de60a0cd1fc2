using System;
using System.Collections.Generic;
using Smooth.Dispose;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Lends objects made by init.create and takes them back. A returned object is switched off and
  /// kept under a holder object named init.name until it is lent again, switched on.
  /// </summary>
  public class GameObjectPool<T> {
    readonly GameObjectPool.Init<T> init;
    readonly Fn<T, GameObject> toGameObject;
    readonly Stack<T> sleeping = new Stack<T>();
    Transform holder;

    public GameObjectPool(GameObjectPool.Init<T> init, Fn<T, GameObject> toGameObject) {
      this.init = init;
      this.toGameObject = toGameObject;
    }

    public T borrow() {
      var a = sleeping.Count > 0 ? sleeping.Pop() : init.create();
      toGameObject(a).SetActive(true);
      foreach (var wakeUp in init.wakeUp) wakeUp(a);
      return a;
    }

    public void release(T a) {
      foreach (var sleep in init.sleep) sleep(a);
      var go = toGameObject(a);
      go.SetActive(false);
      go.transform.SetParent(getHolder(), false);
      sleeping.Push(a);
    }

    /// <summary>
    /// Disposing the result releases the object.
    /// </summary>
    public Disposable<T> BorrowDisposable() => new Disposable<T>(borrow(), release);

    Transform getHolder() {
      if (holder) return holder;
      var go = new GameObject(init.name);
      if (init.parent) go.transform.SetParent(init.parent, false);
      else if (init.dontDestroyOnLoad) UnityEngine.Object.DontDestroyOnLoad(go);
      return holder = go.transform;
    }
  }
}
