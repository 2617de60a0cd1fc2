/*
 * A value type pairing two sets of event names, a GA set and a Firebase set, with value equality,
 * hashing and == operators so two whitelists can be compared.
 */
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Extensions;

namespace com.beltelor.ObroVia.Configuration {
  public struct AnalyticsEventWhitelist : System.IEquatable<AnalyticsEventWhitelist> {
    public readonly ImmutableHashSet<string> gaWhitelist;
    public readonly ImmutableHashSet<string> firebaseWhitelist;

    public AnalyticsEventWhitelist(ImmutableHashSet<string> gaWhitelist, ImmutableHashSet<string> firebaseWhitelist) {
      this.gaWhitelist = gaWhitelist;
      this.firebaseWhitelist = firebaseWhitelist;
    }

    /// <summary>
    /// Both pairs of sets must match; the Firebase sets are compared only when the GA sets do.
    /// </summary>
    public bool Equals(AnalyticsEventWhitelist other) => 
      gaWhitelist.SequenceEqual(other.gaWhitelist) && firebaseWhitelist.SequenceEqual(other.firebaseWhitelist);

    public override bool Equals(object obj) {
      // Null or a boxed value of another type is never equal.
      if (ReferenceEquals(null, obj)) return false;
      return obj is AnalyticsEventWhitelist && Equals((AnalyticsEventWhitelist) obj);
    }

    /// <summary>
    /// Each set hashes its names in any order; the two hashes are combined with a prime multiplier
    /// so swapping the sets changes the result.
    /// </summary>
    public override int GetHashCode() {
      // unchecked lets the multiplication by 397 wrap on overflow instead of throwing.
      unchecked {
        return (setHash(gaWhitelist)*397) ^ setHash(firebaseWhitelist);
      }
    }

    /// <summary>
    /// XOR makes the result independent of order: {"a","b"} hashes to hash("a")^hash("b") whichever
    /// comes first. A null set hashes to 0.
    /// </summary>
    static int setHash(ImmutableHashSet<string> set) => set?.Aggregate(0, (h, name) => h ^ name.GetHashCode()) ?? 0;

    public static bool operator ==(AnalyticsEventWhitelist left, AnalyticsEventWhitelist right) => 
      left.Equals(right);

    public static bool operator !=(AnalyticsEventWhitelist left, AnalyticsEventWhitelist right) => 
      !left.Equals(right);

    public override string ToString() => 
      $"{nameof(AnalyticsEventWhitelist)}["
      + $"{nameof(gaWhitelist)}: {gaWhitelist.asString()} +"
      + $"{nameof(firebaseWhitelist)}: {firebaseWhitelist.asString()}"
      + "]";
  }
}
