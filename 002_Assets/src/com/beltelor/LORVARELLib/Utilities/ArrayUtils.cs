namespace com.beltelor.LORVARELLib.Utilities {
  public static class ArrayUtils {
    /// <summary>An empty array for null.</summary>
    public static A[] ensureNotNull<A>(this A[] arr) => arr ?? new A[0];
  }
}
