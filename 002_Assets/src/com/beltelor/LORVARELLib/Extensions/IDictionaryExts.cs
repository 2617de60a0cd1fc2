/*
 * Dictionary helpers that chain adds, or give Option for lookups and removals instead of throwing
 * on a missing key.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class IDictionaryExts {
    /// <summary>Adds and returns the same dictionary, for chaining.</summary>
    public static IDictionary<K, V> addAnd<K, V>(this IDictionary<K, V> dict, K key, V value) {
      // With the standard Dictionary, adding a key that is already present throws.
      dict.Add(key, value);
      return dict;
    }

    /// <summary>Adds only a Some value.</summary>
    public static IDictionary<K, V> addOptAnd<K, V>(this IDictionary<K, V> dict, K key, Option<V> value) {
      // The loop body runs once for Some and not at all for None.
      foreach (var v in value) dict.Add(key, v);
      return dict;
    }

    public static Option<V> get<K, V>(this IDictionary<K, V> dict, K key) =>
      dict.TryGetValue(key, out var v) ? new Option<V>(v) : Option<V>.None;

    /// <summary>The value at key; a missing key throws.</summary>
    public static V a<K, V>(this IDictionary<K, V> dict, K key) => dict[key];

    public static Option<V> getAndRemove<K, V>(this IDictionary<K, V> dict, K key) {
      if (!dict.TryGetValue(key, out var v)) return Option<V>.None;
      dict.Remove(key);
      return new Option<V>(v);
    }

    public static V getOrUpdate<K, V>(this IDictionary<K, V> dict, K key, System.Fn<V> create) {
      if (!dict.TryGetValue(key, out var v)) {
        // create runs only for a missing key, and its result is stored so later calls return it.
        v = create();
        dict.Add(key, v);
      }
      return v;
    }
  }
}
