namespace com.beltelor.LORVARELLib.Functional {
  /// <summary>Small functions to pass as method groups.</summary>
  public static class Fn {
    public static A keep1stArg<A, B>(A a, B b) => a;
  }
}
