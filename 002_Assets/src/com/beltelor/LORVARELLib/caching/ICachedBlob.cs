using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.caching {
  /// <summary>A stored value that can be read back on a later run.</summary>
  public interface ICachedBlob {
    Try<Unit> clear();
  }

  public interface ICachedBlob<A> : ICachedBlob {
    Try<Unit> store(A data);
    /// <summary>None when nothing is stored.</summary>
    Option<Try<A>> read();
  }
}
