using System;

namespace com.beltelor.LORVARELLib.Functional {
  /// <summary>A value computed on first access.</summary>
  public class LazyVal<A> {
    Fn<A> f;
    A obj;

    public bool initialized { get; private set; }

    public LazyVal(Fn<A> f) { this.f = f; }

    public A get { get {
      if (!initialized) {
        obj = f();
        initialized = true;
        f = null;
      }
      return obj;
    } }

    /// <summary>Forces the value; for call sites that need a method.</summary>
    public A getM() => get;

    public LazyVal<B> map<B>(Fn<A, B> mapper) => new LazyVal<B>(() => mapper(get));

    public override string ToString() => initialized ? $"LazyVal({obj})" : "LazyVal(<not initialized>)";
  }
}
