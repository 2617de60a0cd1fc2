using System;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>A value that can be read and written.</summary>
  public interface Ref<A> {
    A value { get; set; }
  }

  public static class Ref {
    class Simple<A> : Ref<A> {
      public A value { get; set; }
    }

    class Lambda<A> : Ref<A> {
      readonly Fn<A> get;
      readonly Act<A> set;

      public Lambda(Fn<A> get, Act<A> set) {
        this.get = get;
        this.set = set;
      }

      public A value { get => get(); set => set(value); }
    }

    public static Ref<A> a<A>(A value) => new Simple<A> { value = value };
    /// <summary>Reads and writes through the given functions.</summary>
    public static Ref<A> a<A>(Fn<A> get, Act<A> set) => new Lambda<A>(get, set);
  }
}
