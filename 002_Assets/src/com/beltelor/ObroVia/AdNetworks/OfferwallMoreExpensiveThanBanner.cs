/*
 * Wraps one bool, whether an offerwall counts as more expensive than a banner, as a distinct type.
 * Equality and hashing use only that bool, it converts implicitly back to bool, and parser builds
 * it from a boolean config value.
 */
using System;
using com.beltelor.LORVARELLib.Configuration;

namespace com.beltelor.ObroVia.AdNetworks {
  public struct OfferwallMoreExpensiveThanBanner : IEquatable<OfferwallMoreExpensiveThanBanner> {
    public readonly bool value;

    public bool Equals(OfferwallMoreExpensiveThanBanner other) {
      return value == other.value;
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      // A boxed instance of this struct compares by value; any other type or null is unequal.
      return obj is OfferwallMoreExpensiveThanBanner && Equals((OfferwallMoreExpensiveThanBanner) obj);
    }

    public override int GetHashCode() {
      return value.GetHashCode();
    }

    public static bool operator ==(OfferwallMoreExpensiveThanBanner left, OfferwallMoreExpensiveThanBanner right) {
      return left.Equals(right);
    }

    public static bool operator !=(OfferwallMoreExpensiveThanBanner left, OfferwallMoreExpensiveThanBanner right) {
      return !left.Equals(right);
    }

    public OfferwallMoreExpensiveThanBanner(bool value) {
      this.value = value;
    }

    public override string ToString() => $"{nameof(OfferwallMoreExpensiveThanBanner)}({value})";

    /// <summary>
    /// Lets the flag be used directly in conditions.
    /// </summary>
    public static implicit operator bool(OfferwallMoreExpensiveThanBanner a) => a.value;
    /// <summary>
    /// Reads a boolean config value and wraps it; the config path is not used.
    /// </summary>
    public static readonly Config.Parser<OfferwallMoreExpensiveThanBanner> parser =
      Config.boolParser.map((path, v) => new OfferwallMoreExpensiveThanBanner(v));
  }
}
