/*
 * Base for unlock screens with buy-one-item and buy-all-content buttons, their price labels, and
 * two sets of objects switched when ads are removed. The nested Init wraps a scene instance. It
 * hides both buttons and clears the prices at construction. Each button appears only once its
 * purchase reports store details, and then shows that price. Each price keeps one live
 * subscription, which is replaced when a new purchase is set.
 */
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Unlock {
  public abstract class ItemUnlockScreen : ScreenBehaviour {
    [SerializeField] protected UIClickForwarder _buyOneItem;
    [SerializeField] protected UIClickForwarder _buyAllContent;
    [SerializeField] protected Text oneItemPrice;
    [SerializeField] protected Text allContentPrice;

    [SerializeField] private GameObject[] noAdsObjectsToEnable;
    [SerializeField] private GameObject[] noAdsObjectsToDisable;

    /// <summary>
    /// Wraps the serialized screen (backing) so screen logic can reach its buttons without touching
    /// the MonoBehaviour fields directly.
    /// </summary>
    public abstract class Init : DefaultScreen, IHasBuyWholeGameButton {
      private readonly ItemUnlockScreen backing;
      public UIClickForwarder buyOneItem { get { return backing._buyOneItem; } }
      public UIClickForwarder buyAllContent { get { return backing._buyAllContent; } }

      private Option<ISubscription> oneItemPriceSubscription = F.none<ISubscription>();
      private Option<ISubscription> allContentPriceSubscription = F.none<ISubscription>();

      protected Init(
        ItemUnlockScreen backing, ScreensEnum screenType, string nameSuffix = null ) : base (screenType, nameSuffix) {
        this.backing = backing;
        backing._buyOneItem.gameObject.SetActive(false);
        backing._buyAllContent.gameObject.SetActive(false);
        backing.oneItemPrice.text = backing.allContentPrice.text = "";
      }

      public override GameObject gameObject {
        get { return backing.gameObject; }
      }

      /// <summary>
      /// True when at least one buy button is currently shown, meaning at least one purchase has
      /// store details.
      /// </summary>
      public virtual bool hasActiveButtons {
        get { return backing._buyOneItem .gameObject.activeSelf ||
                     backing._buyAllContent.gameObject.activeSelf;
        }
      }

      public void setItemPrice(IPrefStoredPurchase purchase) {
        setPrice(purchase, backing._buyOneItem, backing.oneItemPrice, ref oneItemPriceSubscription);
      }

      public void setAllContentPrice(IPrefStoredPurchase purchase) {
        setPrice(purchase, backing._buyAllContent, backing.allContentPrice, ref allContentPriceSubscription);
      }

      /// <summary>
      /// Unsubscribing first keeps a previously set purchase from later overwriting this button and
      /// label. The subscription is stored back through ref, so the next call can drop it.
      /// </summary>
      public static void setPrice(
        IPrefStoredPurchase purchase, Component button, Text text, ref Option<ISubscription> subscriptionOpt
      ) {
        foreach (var subscription in subscriptionOpt) subscription.unsubscribe();
        // While details are none the button is hidden and the text is empty. When a sku arrives,
        // the button shows with sku.price.
        subscriptionOpt = purchase.details.subscribe(skuOpt => {
          button.gameObject.SetActive(skuOpt.isSome);
          text.text = skuOpt.fold("", sku => sku.price);
        }).some();
      }

      /// <summary>
      /// Turns on every object in noAdsObjectsToEnable and turns off every one in
      /// noAdsObjectsToDisable.
      /// </summary>
      public void disableNoAds() {
        foreach (var go in backing.noAdsObjectsToEnable) go.SetActive(true);
        foreach (var go in backing.noAdsObjectsToDisable) go.SetActive(false);
      }
    }
  }
}
