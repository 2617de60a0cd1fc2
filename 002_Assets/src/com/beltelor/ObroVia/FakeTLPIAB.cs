/*
 * Supplies a billing object with no backing store, for testing purchases. Each SKU gets one
 * StubPrefStoredPurchase, created on first request and cached in a private dictionary. Later
 * lookups for that SKU return the same object.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Concurrent;

namespace com.beltelor.ObroVia {
  class FakeTLPIAB : ITLPIAB, IPrefStoredPurchaseProvider {
    public static readonly FakeTLPIAB instance = new FakeTLPIAB();
    /// <summary>
    /// One entry per SKU, filled only by getPurchase. Entries are never removed.
    /// </summary>
    readonly Dictionary<string, StubPrefStoredPurchase> purchases = new Dictionary<string, StubPrefStoredPurchase>();

    /// <summary>
    /// Created unfulfilled, and nothing shown here completes it.
    /// </summary>
    public Future<Option<ITLPSupportedIAB>> billingSupported { get; } = Future.unfulfilled<Option<ITLPSupportedIAB>>();

    FakeTLPIAB() {}

    /// <summary>
    /// On a cache miss the new purchase is stored before it is returned, so a second call for the
    /// same SKU gets that same instance.
    /// </summary>
    public IPrefStoredPurchase getPurchase(string sku) =>
      purchases.get(sku).getOrElse(() => {
        var p = new StubPrefStoredPurchase(sku);
        purchases[sku] = p;
        return p;
      });

    public void init(TLPIAB.SupportedPlatformInitData opts) {}
  }
}
