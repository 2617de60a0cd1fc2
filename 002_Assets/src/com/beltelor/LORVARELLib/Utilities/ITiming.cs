namespace com.beltelor.LORVARELLib.Utilities {
  /// <summary>Measures named, nested scopes of work.</summary>
  public interface ITiming {
    void openScope(string name);
    void closeScope();
  }
}
