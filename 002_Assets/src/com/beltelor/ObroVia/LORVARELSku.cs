/*
 * Product details value type holding a SKU and its price string, with value equality: two
 * instances match only when both strings are equal.
 */
using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;
using UnityEngine.Events;

namespace com.beltelor.ObroVia {
  public struct LORVARELSku : IEquatable<LORVARELSku> {
    /** SKU of the product. */
    public readonly string sku;
    public readonly string price;

    public LORVARELSku(string sku, string price) {
      this.sku = sku; this.price = price;
    }

    public override string ToString() { return "LORVARELSku[" +
      $"{nameof(sku)}: {sku}, " +
      $"{nameof(price)}: {price}" +
    "]"; }

    public bool Equals(LORVARELSku other) {
      // string.Equals compares ordinally and treats two nulls as equal.
      return string.Equals(sku, other.sku) && string.Equals(price, other.price);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is LORVARELSku && Equals((LORVARELSku) obj);
    }

    public override int GetHashCode() {
      unchecked {
        // A null field hashes as 0. The sku hash is multiplied by 397, with overflow allowed by
        // unchecked, then XORed with the price hash, so equal values always hash equally.
        return ((sku != null ? sku.GetHashCode() : 0)*397) ^ (price != null ? price.GetHashCode() : 0);
      }
    }

    public static bool operator ==(LORVARELSku left, LORVARELSku right) { return left.Equals(right); }
    public static bool operator !=(LORVARELSku left, LORVARELSku right) { return !left.Equals(right); }
  }
}
