/*
 * Wraps a configuration version string in a value type that compares, hashes and prints by that
 * string, and gives it a reader-writer that stores it as a plain string.
 */
using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using F = com.beltelor.LORVARELLib.Functional.F;

namespace com.beltelor.ObroVia.Configuration {
  public struct CfgVer : IEquatable<CfgVer> {
    public readonly string value;
    public CfgVer(string value) { this.value = value; }

    public override string ToString() { return String.Format("{0}({1})", GetType().Name, value); }

    #region Equality members

    public bool Equals(CfgVer other) {
      return string.Equals(value, other.value);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is CfgVer && Equals((CfgVer) obj);
    }

    public override int GetHashCode() {
      // A null value, as in a default CfgVer, hashes to 0, and string.Equals treats two nulls as
      // equal.
      return value != null ? value.GetHashCode() : 0;
    }

    public static bool operator ==(CfgVer left, CfgVer right) { return left.Equals(right); }
    public static bool operator !=(CfgVer left, CfgVer right) { return !left.Equals(right); }

    #endregion

    /// <summary>
    /// Decoding always wraps the string it reads in some, so any failure comes from the string
    /// reader alone.
    /// </summary>
    public static readonly ISerializedRW<CfgVer> serializedRW = SerializedRW.map(
      SerializedRW.str, s => F.some(new CfgVer(s)), cfgVer => cfgVer.value
    );
  }
}
