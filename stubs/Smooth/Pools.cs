// Stand-in for the Smooth.Foundations plug-in's object pool: borrowed items come from the released
// ones first (last released first), else from the factory; a released item is reset.
using System;
using System.Collections.Generic;

namespace Smooth.Pools {
  public class Pool<T> {
    readonly Stack<T> free = new Stack<T>();
    readonly Func<T> create;
    readonly Action<T> reset;

    public Pool(Func<T> create, Action<T> reset) {
      this.create = create;
      this.reset = reset;
    }

    public T Borrow() => free.Count > 0 ? free.Pop() : create();

    public void Release(T value) {
      reset(value);
      free.Push(value);
    }
  }
}
