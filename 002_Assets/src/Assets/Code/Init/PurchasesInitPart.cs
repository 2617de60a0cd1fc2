using com.beltelor.ObroVia;

namespace Assets.Code.Init {
  /// <summary>The purchases of the game: what was bought before comes back once billing answers.</summary>
  public class PurchasesInitPart {
    readonly ITLPIAB iab;

    public PurchasesInitPart(ITLPIAB iab) { this.iab = iab; }

    public void init() =>
      iab.billingSupported.onComplete(supported => { foreach (var s in supported) s.restorePurchases(); });
  }
}
