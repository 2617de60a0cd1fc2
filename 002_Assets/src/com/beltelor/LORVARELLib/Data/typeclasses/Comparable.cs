namespace com.beltelor.LORVARELLib.Data.typeclasses {
  /// <summary>Orders values of A: negative, zero or positive, like IComparer.</summary>
  public interface Comparable<in A> {
    int compare(A a1, A a2);
  }

  public static class Comparable {
    class Lambda<A> : Comparable<A> {
      readonly System.Fn<A, A, int> f;
      public Lambda(System.Fn<A, A, int> f) { this.f = f; }
      public int compare(A a1, A a2) => f(a1, a2);
    }

    public static readonly Comparable<int> integer = new Lambda<int>((a, b) => a.CompareTo(b));
  }
}
