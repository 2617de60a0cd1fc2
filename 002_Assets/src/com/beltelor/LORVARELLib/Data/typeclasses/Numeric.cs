namespace com.beltelor.LORVARELLib.Data.typeclasses {
  /// <summary>Adds values of A and makes them from whole numbers (1 is A's unit step).</summary>
  public interface Numeric<A> {
    A add(A a1, A a2);
    A fromInt(int i);
  }

  public static class Numeric {
    public class Lambda<A> : Numeric<A> {
      readonly System.Fn<A, A, A> _add;
      readonly System.Fn<int, A> _fromInt;

      public Lambda(System.Fn<A, A, A> add, System.Fn<int, A> fromInt) {
        _add = add;
        _fromInt = fromInt;
      }

      public A add(A a1, A a2) => _add(a1, a2);
      public A fromInt(int i) => _fromInt(i);
    }
  }
}
