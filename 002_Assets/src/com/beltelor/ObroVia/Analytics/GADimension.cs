/*
 * Pairs a numeric dimension index with a string value and gives the pair value equality. Two
 * instances with the same index and an equal value compare equal and produce the same hash. Both
 * operators go through object.Equals, which handles nulls before reaching the typed Equals.
 */
using System;
using com.beltelor.GoogleAnalytics;

namespace com.beltelor.ObroVia.Analytics {
  public class GADimension : IDimension, IEquatable<GADimension> {
    public uint index { get; }
    public readonly string value;

    public GADimension(uint index, string value) {
      this.index = index;
      this.value = value;
    }

    public bool Equals(GADimension other) {
      if (ReferenceEquals(other, null)) return false;
      if (ReferenceEquals(this, other)) return true;
      return index == other.index && string.Equals(value, other.value);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // With an exact type comparison, a subclass instance never equals a GADimension, even when
      // its fields match.
      if (obj.GetType() != GetType()) return false;
      return Equals((GADimension) obj);
    }

    public override int GetHashCode() {
      unchecked {
        // For example, index 2 gives 794, which is XORed with the value's hash; unchecked lets the
        // multiply wrap instead of throwing.
        return ((int) index * 397) ^ value.GetHashCode();
      }
    }

    public static bool operator ==(GADimension left, GADimension right) {
      return Equals(left, right);
    }

    public static bool operator !=(GADimension left, GADimension right) {
      return !Equals(left, right);
    }

    public override string ToString() {
      return $"{nameof(GADimension)}[" +
             $"{nameof(index)}: {index}, " +
             $"{nameof(value)}: {value}" +
             "]";
    }
  }
}
