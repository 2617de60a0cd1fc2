/*
 * A one-to-one map that keeps two dictionaries in step, so a value can be found from its key and a
 * key from its value.
 */
using System.Collections;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Collection {
  /// <summary>A one-to-one map, readable both ways.</summary>
  public class BiMap<A, B> : IEnumerable<KeyValuePair<A, B>> {
    readonly Dictionary<A, B> forward = new Dictionary<A, B>();
    readonly Dictionary<B, A> backward = new Dictionary<B, A>();

    /// <summary>
    /// A key a that is already present makes forward.Add throw ArgumentException before the
    /// backward map is changed.
    /// </summary>
    public void Add(A a, B b) {
      forward.Add(a, b);
      backward.Add(b, a);
    }

    public B this[A a] => forward[a];

    /// <summary>
    /// The reverse lookup returns None when b is absent, while the indexer throws
    /// KeyNotFoundException for a missing a.
    /// </summary>
    public Option<A> get(B b) => backward.TryGetValue(b, out var a) ? new Option<A>(a) : Option<A>.None;

    /// <summary>
    /// Enumerates the forward dictionary, as pairs from A to B.
    /// </summary>
    public IEnumerator<KeyValuePair<A, B>> GetEnumerator() => forward.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
