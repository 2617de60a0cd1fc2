/*
 * Immutable value types for store purchases: a purchase holds its SKU, its state and the
 * serialized store purchase that consume later needs. SKUWithPurchase pairs product details with
 * an optional purchase.
 */
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.ObroVia {
  public struct LORVARELPurchase {
    public readonly string sku;
    public readonly string openIABSerialized;
    public readonly State state;

    public LORVARELPurchase(string sku, State state, string openIABSerialized) {
      this.sku = sku; this.state = state; this.openIABSerialized = openIABSerialized;
    }

    public enum State {
      PURCHASED,
      CANCELLED,
      REFUNDED
    }
  }

  public struct SKUWithPurchase {
    public readonly LORVARELSku sku;
    public readonly Option<LORVARELPurchase> purchase;

    public SKUWithPurchase(LORVARELSku sku, Option<LORVARELPurchase> purchase) {
      this.sku = sku; this.purchase = purchase;
    }

    /// <summary>
    /// True only when a purchase is present and its state is PURCHASED; no purchase, CANCELLED or
    /// REFUNDED all give false.
    /// </summary>
    public bool isPurchased => purchase.fold(false, p => p.state == LORVARELPurchase.State.PURCHASED);
  }
}
