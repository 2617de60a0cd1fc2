/*
 * Declares purchases looked up by SKU: each exposes its sku, a reactive flag for whether it was
 * ever purchased, and reactive optional product details, while the provider returns one purchase
 * for a given SKU.
 */
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.ObroVia {
  public interface IPrefStoredPurchase {
    string sku { get; }
    IRxVal<bool> everBeenPurchased { get; }
    IRxVal<Option<LORVARELSku>> details { get; }
  }

  public interface IPrefStoredPurchaseProvider {
    IPrefStoredPurchase getPurchase(string sku);
  }
}
