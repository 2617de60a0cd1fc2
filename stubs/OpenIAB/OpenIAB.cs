// Stand-in for the OpenIAB billing plug-in (namespace OnePF): a store that supports billing, lists
// every product asked for with a price, answers every purchase unpaid (cancelled by the user) and
// accepts every consume of a purchased item. Answers arrive through OpenIABEventManager a frame
// later, as the store's callbacks would. Only a test may set `paid`, to have purchases go through.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace OnePF {
  public enum OptionsVerifyMode { VERIFY_EVERYTHING }

  public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

  public static class OpenIAB_Android {
    public const string STORE_GOOGLE = "com.google.play";
    public const string STORE_AMAZON = "com.amazon.apps";
  }

  public class Options {
    public string[] prefferedStoreNames = new string[0];
    public string[] availableStoreNames = new string[0];
    public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    public OptionsVerifyMode verifyMode;
    public SearchStrategy storeSearchStrategy;
  }

  public class SkuDetails {
    public string Sku { get; }
    public string Price { get; }

    public SkuDetails(string sku, string price) { Sku = sku; Price = price; }
  }

  public class Purchase {
    public string Sku { get; }
    /// <summary>0 purchased, 1 cancelled, 2 refunded.</summary>
    public int PurchaseState { get; }

    public Purchase(string sku, int purchaseState) { Sku = sku; PurchaseState = purchaseState; }

    public Purchase(string json) {
      var root = JsonDocument.Parse(json).RootElement;
      Sku = root.GetProperty("sku").GetString();
      PurchaseState = root.GetProperty("purchaseState").GetInt32();
    }

    public string Serialize() => JsonSerializer.Serialize(new Dictionary<string, object> {
      ["sku"] = Sku, ["purchaseState"] = PurchaseState
    });
  }

  public class Inventory {
    readonly List<SkuDetails> skus;
    readonly List<Purchase> purchases;

    public Inventory(List<SkuDetails> skus, List<Purchase> purchases) {
      this.skus = skus; this.purchases = purchases;
    }

    public List<SkuDetails> GetAllAvailableSkus() => skus;
    public List<Purchase> GetAllPurchases() => purchases;
  }

  public static class OpenIAB {
    public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;

    /// <summary>The store's price list; a product it doesn't name is listed at defaultPrice.</summary>
    public static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
    public static string defaultPrice = "0,99 €";
    /// <summary>Whether purchases are paid. False: every purchase is answered as cancelled.</summary>
    public static bool paid;

    static Options options;

    public static void enableDebugLogging(bool enabled, string tag) { }

    public static void init(Options options) {
      OpenIAB.options = options;
      answer(() => OpenIABEventManager.billingSupported());
    }

    public static void queryInventory(string[] skus) {
      if (options == null) { answer(() => OpenIABEventManager.queryInventoryFailed("Billing not initialized")); return; }
      var details = skus.Select(sku => new SkuDetails(sku, prices.TryGetValue(sku, out var p) ? p : defaultPrice)).ToList();
      // The store keeps no record of earlier purchases: nothing is owned.
      answer(() => OpenIABEventManager.queryInventorySucceeded(new Inventory(details, new List<Purchase>())));
    }

    public static void purchaseProduct(string sku) {
      if (paid) answer(() => OpenIABEventManager.purchaseSucceeded(new Purchase(sku, 0)));
      else answer(() => OpenIABEventManager.purchaseFailed(BILLING_RESPONSE_RESULT_USER_CANCELED, "User canceled"));
    }

    public static void consumeProduct(Purchase purchase) {
      if (purchase.PurchaseState == 0) answer(() => OpenIABEventManager.consumePurchaseSucceeded(purchase));
      else answer(() => OpenIABEventManager.consumePurchaseFailed($"Item not owned: {purchase.Sku}"));
    }

    // Like the store's messages to the event manager's game object: lost when there is none.
    static void answer(System.Action callback) {
      var manager = Object.FindObjectOfType<OpenIABEventManager>();
      if (manager) manager.answers.Enqueue(callback);
    }
  }
}
