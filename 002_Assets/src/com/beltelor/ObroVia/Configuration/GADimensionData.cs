/*
 * Wraps an ordered array of GA dimensions with element-wise equality and hashing, and exposes them
 * as a map from dimension to its value.
 */
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Extensions;

namespace com.beltelor.ObroVia.Configuration {
  public struct GADimensionData : System.IEquatable<GADimensionData> {
    public readonly ImmutableArray<GADimension> dimensions;

    public GADimensionData(ImmutableArray<GADimension> dimensions) {
      this.dimensions = dimensions;
    }

    /// <summary>
    /// Equality is element-wise and order-sensitive: the same dimensions in another order are not
    /// equal.
    /// </summary>
    public bool Equals(GADimensionData other) =>
      dimensions.SequenceEqual(other.dimensions);

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is GADimensionData && Equals((GADimensionData) obj);
    }

    /// <summary>
    /// Each step multiplies the running hash by 397 before XORing in the next one, so order
    /// matters: [d1, d2] gives (h1·397)^h2. unchecked lets the product wrap.
    /// </summary>
    public override int GetHashCode() => dimensions.Aggregate(0, (h, d) => unchecked(h * 397) ^ d.GetHashCode());

    public static bool operator ==(GADimensionData left, GADimensionData right) => 
      left.Equals(right);

    public static bool operator !=(GADimensionData left, GADimensionData right) => 
      !left.Equals(right);

    public override string ToString() => 
      $"{nameof(GADimensionData)}[{dimensions.mkString()}]";

    /// <summary>
    /// Keys are the dimensions upcast to IDimension; each maps to that dimension's value.
    /// </summary>
    public System.Collections.Generic.IDictionary<IDimension, string> values =>
      dimensions.toDict(a => (IDimension) a, a => a.value);
  }
}
