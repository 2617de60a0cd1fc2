using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Collection {
  public static class ReadOnlyDictionary {
    /// <summary>A read-only view that follows the dictionary's changes.</summary>
    public static IReadOnlyDictionary<K, V> asReadOnly<K, V>(Dictionary<K, V> dict) =>
      new System.Collections.ObjectModel.ReadOnlyDictionary<K, V>(dict);
  }
}
