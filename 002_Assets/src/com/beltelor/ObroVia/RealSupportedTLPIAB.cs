/*
 * Wraps OpenIAB's global event-based calls. Each request subscribes one-shot success and failure
 * handlers, fires the call, and whichever handler runs first unsubscribes both. Inventory results
 * fill in sku details and mark purchased skus on the shared RealTLPIAB. A purchase does the same,
 * reports analytics, and completes a future with the purchase or None.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.ObroVia.Analytics;
using OnePF;

namespace com.beltelor.ObroVia {
  /// <summary>
  /// The store once billing is supported: asks it for the skus' details and owned purchases, and
  /// buys. A purchase state becomes true only for a purchase that the store reports as purchased.
  /// </summary>
  class RealSupportedTLPIAB : ITLPSupportedIAB {
    readonly RealTLPIAB iab;
    readonly CyteRo analytics;
    readonly ImmutableArray<string> skus;

    public RealSupportedTLPIAB(RealTLPIAB iab, CyteRo analytics, ImmutableArray<string> skus) {
      this.iab = iab;
      this.analytics = analytics;
      this.skus = skus;
      // The inventory is queried as soon as the object is built, and again on each
      // restorePurchases.
      queryInventory();
    }

    public IPrefStoredPurchase getPurchase(string sku) => iab.getPurchase(sku);

    public void restorePurchases() => queryInventory();

    void queryInventory() {
      // The handlers start as null so the unsubscribe lambda, which captures these variables,
      // removes the delegates assigned below.
      Action<Inventory> onSuccess = null;
      Action<string> onError = null;
      Action unsubscribe = () => {
        OpenIABEventManager.queryInventorySucceededEvent -= onSuccess;
        OpenIABEventManager.queryInventoryFailedEvent -= onError;
      };
      onSuccess = inventory => {
        unsubscribe();
        foreach (var details in inventory.GetAllAvailableSkus())
          iab._getPurchase(details.Sku).setDetails(details.toLorvarel());
        foreach (var purchase in inventory.GetAllPurchases())
          applyPurchase(purchase.toLorvarel());
      };
      onError = error => {
        unsubscribe();
        if (Log.isWarn) Log.warn($"[{RealTLPIAB.TAG}] Querying skus failed: {error}");
        analytics.report(new AE_TLPIAB_QuerySKUsError(error));
      };
      // Handlers are attached before the call so a result raised before the call returns is still
      // heard.
      OpenIABEventManager.queryInventorySucceededEvent += onSuccess;
      OpenIABEventManager.queryInventoryFailedEvent += onError;
      OpenIAB.queryInventory(skus.ToArray());
    }

    public Future<Option<LORVARELPurchase>> purchaseProduct(string sku) =>
      Future.a<Option<LORVARELPurchase>>(p => {
        Action<Purchase> onSuccess = null;
        Action<int, string> onError = null;
        Action unsubscribe = () => {
          OpenIABEventManager.purchaseSucceededEvent -= onSuccess;
          OpenIABEventManager.purchaseFailedEvent -= onError;
        };
        onSuccess = purchase => {
          unsubscribe();
          var lPurchase = purchase.toLorvarel();
          applyPurchase(lPurchase);
          analytics.report(new AE_TLPIAB_Purchase(sku, F.none<AE_TLPIAB_Purchase.Error>()));
          p.complete(lPurchase.some());
        };
        // A failed purchase completes with None rather than failing the future, so callers tell
        // the outcomes apart by the Option.
        onError = (errorNo, error) => {
          unsubscribe();
          if (Log.isInfo) Log.info($"[{RealTLPIAB.TAG}] Purchase of {sku} failed: {errorNo} {error}");
          analytics.report(new AE_TLPIAB_Purchase(sku, new AE_TLPIAB_Purchase.Error(errorNo, error).some()));
          p.complete(F.none<LORVARELPurchase>());
        };
        OpenIABEventManager.purchaseSucceededEvent += onSuccess;
        OpenIABEventManager.purchaseFailedEvent += onError;
        OpenIAB.purchaseProduct(sku);
      });

    /// <summary>
    /// Only PURCHASED is applied. Other states leave the stored purchase as it is, so this class
    /// never sets it back to false.
    /// </summary>
    void applyPurchase(LORVARELPurchase purchase) {
      if (purchase.state == LORVARELPurchase.State.PURCHASED)
        iab._getPurchase(purchase.sku).applyPurchased(true);
    }
  }
}
