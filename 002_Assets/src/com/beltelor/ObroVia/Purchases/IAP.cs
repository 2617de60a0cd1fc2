/*
 * Defines store products and checks them in the inspector. OnValidate-style methods first
 * normalise fields: they trim to length limits, lowercase the SKU and replace disallowed
 * characters. The validate properties then list any remaining errors as messages. An IAP maps its
 * base SKU to a per-platform id, which is bundle-prefixed on iPhone or Amazon. It packages that id
 * into a PurchaseOrder. Subclasses add amounts, with totalAmount summing any bonus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AdvancedInspector;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Filesystem;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using JetBrains.Annotations;
using static com.beltelor.LORVARELLib.Components.Validation.FieldValidations;
using UnityEngine;


namespace com.beltelor.ObroVia.Purchases {
  [Serializable, AdvancedInspector]
  public class IAPListing : IMB_OnValidate {
    /// <summary>
    /// The title and description are cut to these lengths in OnValidate, and strHelp shows the same
    /// limits.
    /// </summary>
    const int MAX_LENGTH_TITLE = 55;
    const int MAX_LENGTH_DESCRIPTION = 80;

    [Help("titleHelp")]
    public string title = "";
    AdvancedInspector.HelpItem titleHelp => strHelp(() => title, MAX_LENGTH_TITLE, true);

    [Help("descriptionHelp")]
    public string description = "";
    AdvancedInspector.HelpItem descriptionHelp => strHelp(() => description, MAX_LENGTH_DESCRIPTION, false);

    public override string ToString() => 
      $"{nameof(IAPListing)}[" + 
      $"{nameof(title)}: {title}, " +
      $"{nameof(description)}: {description}" +
      "]";

    [Inspect, UsedImplicitly]
    void inspectorPrintTitleToConsole() => Log.info(title);

    public void OnValidate() {
      title = title.trimTo(MAX_LENGTH_TITLE, false);
      description = description.trimTo(MAX_LENGTH_DESCRIPTION, false);
    }

    /// <summary>
    /// Yields one message when the title is empty or only whitespace, and nothing otherwise.
    /// </summary>
    public IEnumerable<string> validate =>
      (title.Trim().isEmpty() ?F.some($"{nameof(title)} can't be empty") :F.none<string>()).asEnum();
  }

  [Serializable, AdvancedInspector]
  public class IAP {
    public IAPListing defaultLanguageListing;

    [UnityEngine.HideInInspector] 
    public static readonly Regex androidSkuValidationRegex = new Regex("[^a-z0-9_\\.]");
    
    const int MAX_LENGTH_ANDROID_SKU = 141;
    
    [Help("androidSkuHelp")]
    public string androidSku;
    
    HelpItem androidSkuHelp { get {
      // The caution warning replaces only a HelpType.None result, so length messages from strHelp
      // take precedence.
      return
        strHelp(() => androidSku, MAX_LENGTH_ANDROID_SKU, true)
          // Take care text only if there is no other message
          .mapVal(help => help.Type == HelpType.None
            ? new HelpItem(HelpType.Warning, "Take care when changing this value, this is tied to Google Play purchases!")
            : help
          );
    } }

    [SerializeField] bool _consumable;

    // Will be used to identify purchases in text.
    public string analyticsId => androidSku;

    public bool consumable => _consumable;

    /// <summary>
    /// Limited in the inspector to between 50 and 35000 cents.
    /// </summary>
    [RangeValue(50, 35000)] 
    public int priceEuroCents = 50;

    public override string ToString() {
      var cStr = consumable ? "consumable" : "permanent";
      return $"{nameof(IAP)}[{cStr}, sku: {androidSku}]";
    }

    public void onValidate() {
      defaultLanguageListing?.OnValidate();
      
      if (androidSku == null) androidSku = "";
      // Lowercasing runs before the regex, so capitals survive as letters. For example, "Gold
      // Pack!" becomes "gold pack!" and then "gold_pack_".
      androidSku = androidSkuValidationRegex.Replace(androidSku.trimTo(MAX_LENGTH_ANDROID_SKU, false).ToLower(), "_");
    }

    /// <summary>
    /// Combines the SKU check with the listing's messages, each prefixed with
    /// "defaultLanguageListing: ".
    /// </summary>
    public IEnumerable<string> validate => new[] {
      (androidSku.Trim().isEmpty() ? F.some($"{nameof(androidSku)} cannot be empty") : F.none<string>()).asEnum(),
      defaultLanguageListing.validate.Select(s => $"{nameof(defaultLanguageListing)}: {s}")
    }.flatten();

    public string skuForPlatform(RuntimePlatform platform, string subname) {
      // On iPhone, or when subname is "amazon", the SKU "gold_pack" becomes the bundle identifier
      // followed by ".gold_pack". Everywhere else the raw SKU is used.
      if (platform == RuntimePlatform.IPhonePlayer || subname == "amazon")
        return $"{GeneratedBuildInfo.bundleIdentifier}.{androidSku}";
      else {
        return androidSku;
      }
    }

    public string skuForCurrentPlatform => skuForPlatform(UnityEngine.Application.platform, Platform.subname);
    public PurchaseOrder toPurchaseOrder => new PurchaseOrder(skuForCurrentPlatform, consumable, analyticsId);
  }

  [Serializable, AdvancedInspector]
  public class IAPWithAmount : IAP {
    /// <summary>
    /// FormerlySerializedAs keeps data that was saved under the old field name "amount".
    /// </summary>
    [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("amount")] 
    int _amount;

    public int amount => _amount;
    public virtual int totalAmount => amount;
  }

  [Serializable, AdvancedInspector]
  public class IAPWithAmountAndExtraAmount : IAPWithAmount {
    [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("extraAmount")] 
    int _extraAmount;

    public int extraAmount => _extraAmount;
    /// <summary>
    /// An amount of 100 with an extraAmount of 20 gives a total of 120.
    /// </summary>
    public override int totalAmount => amount + extraAmount;
  }

  /// <summary>
  /// Pairs an IAP with a path string, keeping the two together until validation.
  /// </summary>
  public struct UnvalidatedIAP {
    public readonly string path;
    public readonly IAP iap;

    public UnvalidatedIAP(string path, IAP iap) {
      this.path = path;
      this.iap = iap;
    }
  }

  public struct PurchaseOrder {
    public readonly string sku, analyticsId;
    public readonly bool consumable;

    public PurchaseOrder(string sku, bool consumable, string analyticsId) {
      this.sku = sku;
      this.consumable = consumable;
      this.analyticsId = analyticsId;
    }
  }
}
