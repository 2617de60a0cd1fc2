/*
 * Holds a geocoding result that carries only a country code, as a value type that compares and
 * hashes by that code.
 */
using System;

namespace com.beltelor.ObroVia.Data {
  public struct GeocodeResult : IEquatable<GeocodeResult> {
    public readonly string countryCode;

    public GeocodeResult(string countryCode) {
      this.countryCode = countryCode;
    }
  
    #region Equality members
    public bool Equals(GeocodeResult other) {
      return string.Equals(countryCode, other.countryCode);
    }
  
    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is GeocodeResult && Equals((GeocodeResult)obj);
    }
  
    public override int GetHashCode() {
      // A null code, as in a default GeocodeResult, hashes to 0, and string.Equals counts two
      // nulls as equal.
      return countryCode != null ? countryCode.GetHashCode() : 0;
    }
  
    public static bool operator ==(GeocodeResult left, GeocodeResult right) { return left.Equals(right); }
    public static bool operator !=(GeocodeResult left, GeocodeResult right) { return !left.Equals(right); }
    #endregion

    public override string ToString() { return string.Format("GeocodeResult[countryCode={0}, ]", countryCode); }
  }
}
