/*
 * Sets up in-app billing through OpenIAB and keeps a per-SKU purchase flag in player prefs. The
 * constructor builds a future that subscribes to the billing-supported and not-supported events
 * and resolves to Some(RealSupportedTLPIAB) or None. It then configures and initializes OpenIAB
 * only when the init data is a SupportedPlatformInitData, so DoNotInitializeInitData skips
 * OpenIAB.init. Stored purchases are cached per SKU, and RealPrefStoredPurchase adds internal
 * setters to the read-only stub. Extension methods convert OpenIAB SKU and purchase objects into
 * the library's own value types.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Functional.Matching;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using OnePF;
using UnityEngine;

namespace com.beltelor.ObroVia {
  public static partial class TLPIAB {
    public static ITLPIAB create(CyteRo analytics, InitData opts, ImmutableArray<string> skus) {
      return new RealTLPIAB(analytics, opts, skus);
    }

    public class DoNotInitializeInitData : InitData {
      DoNotInitializeInitData() {}
      public static readonly DoNotInitializeInitData instance = new DoNotInitializeInitData();
    }

    public class IOSInitData : SupportedPlatformInitData {
      IOSInitData() {}
      public static readonly IOSInitData instance = new IOSInitData();
    }

    public class AndroidInitData : SupportedPlatformInitData {
      /** In production, you HAVE TO make sure the key is scrambled, so that it cannot be
      extracted from the app. */
      public readonly string publicKey;

      public AndroidInitData(string publicKey) { this.publicKey = publicKey; }
    }

    public class EditorInitData : SupportedPlatformInitData {
      EditorInitData() {}
      public static readonly EditorInitData instance = new EditorInitData();
    }

    /**
    Filter for future to only contain purchased, non-null values.
    The rest is converted to none.
    **/
    public static Future<Option<LORVARELPurchase>> purchased(this Future<Option<LORVARELPurchase>> fgp) {
      // Keeps the purchase only when its state is PURCHASED; CANCELLED, REFUNDED and an already
      // empty result all map to None.
      return fgp.map(opt => opt.filter(gp => gp.state == LORVARELPurchase.State.PURCHASED));
    }
  }

  public class StubPrefStoredPurchase : IPrefStoredPurchase {
    public string sku { get; }

    protected readonly RxRef<bool> _purchased;
    public IRxVal<bool> everBeenPurchased => _purchased;

    protected readonly IRxRef<Option<LORVARELSku>> _details = RxRef.a(F.none<LORVARELSku>());
    public IRxVal<Option<LORVARELSku>> details => _details;

    public StubPrefStoredPurchase(string sku) {
      this.sku = sku;
      // Each SKU's flag lives under its own player-prefs key and defaults to false. For example,
      // SKU gems reads "purchase|gems".
      _purchased = PrefVal.player.boolean("purchase|" + sku, false, true).toRxRef();
    }
  }

  class RealPrefStoredPurchase : StubPrefStoredPurchase {
    public RealPrefStoredPurchase(string sku) : base(sku) {}
    internal void applyPurchased(bool purchased) => _purchased.value = purchased;
    internal void setDetails(LORVARELSku details) => _details.value = details.some();
  }

  class RealTLPIAB : ITLPIAB, IPrefStoredPurchaseProvider {
    public const string TAG = "TLPIAB";

    /** Result of billing supported check, done using futures. Can be either positive or negative. */
    public Future<Option<RealSupportedTLPIAB>> _billingSupported { get; }
    /// <summary>
    /// Same future as _billingSupported, with the result upcast to the public interface.
    /// </summary>
    public Future<Option<ITLPSupportedIAB>> billingSupported { get; }

    /// <summary>
    /// Cache of stored purchases keyed by SKU, filled lazily by _getPurchase.
    /// </summary>
    readonly Dictionary<string, RealPrefStoredPurchase> purchases = new Dictionary<string, RealPrefStoredPurchase>();


    public RealTLPIAB(
      CyteRo analytics, TLPIAB.InitData opts, ImmutableArray<string> skus
    ) {
      // Listener setup runs as the future's initializer, so the promise handed to initListeners
      // completes this future.
      this._billingSupported = Future.a<Option<RealSupportedTLPIAB>>(
        p => initListeners(p, analytics, skus)
      );
      this.billingSupported = _billingSupported.map(
        o => o.map<ITLPSupportedIAB>(iab => iab)
      );

      // F.opt on the cast is None when opts is not a supported-platform type, so the loop body
      // runs once or not at all.
      foreach (var data in F.opt(opts as TLPIAB.SupportedPlatformInitData))
        init(data);
    }

    static void init(TLPIAB.SupportedPlatformInitData opts) {
      // Debug logging follows the logger's debug level and prefixes messages with the tag.
      OpenIAB.enableDebugLogging(Log.isDebug, $"[{TAG}]");
      var options =
        opts.match()
        .returning<Options>()
        .when<TLPIAB.AndroidInitData>(ao => {
          Options androidOptions = new Options();
          // Android prefers Google Play but may also use Amazon; only Google gets a verification
          // key, the publicKey from the init data.
          androidOptions.prefferedStoreNames = new[] { OpenIAB_Android.STORE_GOOGLE };
          androidOptions.availableStoreNames = new[] { OpenIAB_Android.STORE_GOOGLE, OpenIAB_Android.STORE_AMAZON };
          androidOptions.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, ao.publicKey);
          return androidOptions;
        })
        .when<TLPIAB.IOSInitData>(_ => {
          var iosOptions = new Options();
          iosOptions.prefferedStoreNames = new[] { "appstore" };
          iosOptions.availableStoreNames = new[] { "appstore" };
          return iosOptions;
        })
        .when<TLPIAB.EditorInitData>(_ => {
          var editorOptions = new Options();
          return editorOptions;
        })
        .get();

      // These two settings apply to every platform branch, including the empty editor options.
      options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
      options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
      OpenIAB.init(options);
    }

    void initListeners(
      Promise<Option<RealSupportedTLPIAB>> billingSupported, CyteRo analytics, ImmutableArray<string> skus
    ) {
      // Declared before the handlers so they can call it, and assigned before either event is
      // subscribed. Each handler detaches both, so the promise completes from the first event
      // only.
      Action unsubscribe = null;
      Action onBillingSupported = () => {
        unsubscribe();
        if (Log.isInfo) Log.info($"[{TAG}] Billing is supported.");
        billingSupported.complete(new RealSupportedTLPIAB(this, analytics, skus).some());
      };
      Action<string> onBillingNotSupported = error => {
        unsubscribe();
        if (Log.isInfo) Log.info($"[{TAG}] Billing is not supported: {error}");
        billingSupported.complete(F.none<RealSupportedTLPIAB>());
      };
      unsubscribe = () => {
        OpenIABEventManager.billingSupportedEvent -= onBillingSupported;
        OpenIABEventManager.billingNotSupportedEvent -= onBillingNotSupported;
      };
      OpenIABEventManager.billingSupportedEvent += onBillingSupported;
      OpenIABEventManager.billingNotSupportedEvent += onBillingNotSupported;

      // The event manager component is created only after both handlers are attached.
      new GameObject().AddComponent<OpenIABEventManager>();
    }

    public IPrefStoredPurchase getPurchase(string sku) => _getPurchase(sku);

    /**
    Will return purchase even if sku was not queried by the server.
    Useful for get/set calls.
    **/
    internal RealPrefStoredPurchase _getPurchase(string sku) {
      if (string.IsNullOrEmpty(sku)) throw new System.ArgumentException("[" + TAG + "] sku cannot be empty", "sku");
      // Repeated calls for the same SKU return the same cached instance, so every caller shares
      // one flag and one details value.
      return purchases.getOrUpdate(sku, () => new RealPrefStoredPurchase(sku));
    }
  }

  public static class RealTLPIABExts {
    public static LORVARELSku toLorvarel(this OnePF.SkuDetails sku) =>
      new LORVARELSku(sku.Sku, sku.Price);

    /// <summary>
    /// The integer state is cast by enum declaration order: 0 is PURCHASED, 1 CANCELLED, 2
    /// REFUNDED. The serialized form is what consume later rebuilds into an OpenIAB purchase.
    /// </summary>
    public static LORVARELPurchase toLorvarel(this OnePF.Purchase purchase) =>
      new LORVARELPurchase(
        purchase.Sku,
        (LORVARELPurchase.State) purchase.PurchaseState,
        purchase.Serialize()
      );
  }
}
