/*
 * Declares in-app billing in two steps: billingSupported is a Future of an optional supported
 * billing object, and when present that object purchases a product by SKU, yielding a Future of an
 * optional purchase, and restores purchases. Both levels also look up stored purchases by SKU
 * through the provider interface. A static partial class holds an abstract init data base type
 * with a subtype for supported platforms.
 */
using System.Runtime.CompilerServices;

namespace com.beltelor.ObroVia;
using UnityEngine;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;

public interface ITLPIAB: IPrefStoredPurchaseProvider {
    Future<Option<ITLPSupportedIAB>> billingSupported { get; }
}

public interface ITLPSupportedIAB: IPrefStoredPurchaseProvider {
    Future<Option<LORVARELPurchase>> purchaseProduct(string sku);
    void restorePurchases();
}

/// <summary>
/// Which store setup TLPIAB.create runs; only supported platform data starts a store.
/// </summary>
public static partial class TLPIAB {
    public abstract class InitData {}
    public abstract class SupportedPlatformInitData : InitData {}
}
