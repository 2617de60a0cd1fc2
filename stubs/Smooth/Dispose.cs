// Stand-in for the Smooth.Foundations plug-in's disposable: a value handed back when disposed.
using System;

namespace Smooth.Dispose {
  public sealed class Disposable<T> : IDisposable {
    public readonly T value;
    Action<T> dispose;

    public Disposable(T value, Action<T> dispose) {
      this.value = value;
      this.dispose = dispose;
    }

    // Only the first call hands the value back.
    public void Dispose() {
      var d = dispose;
      dispose = null;
      d?.Invoke(value);
    }
  }
}
