/*
 * Reads whether a SKU has ever been purchased, as a reactive boolean taken from the provider's
 * stored purchase for that SKU.
 */
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.ObroVia {
  public static class PrefStoredPurchaseProviderExts {
    public static IRxVal<bool> purchaseState(
      this IPrefStoredPurchaseProvider provider, string sku
    ) {
      return provider.getPurchase(sku).everBeenPurchased;
    }
  }
}
