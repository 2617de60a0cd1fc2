/*
 * Defines immutable analytics events for car selection, coin shortfalls, world unlocks, in-app
 * purchases and rewarded views for worlds. Each class stores its fields from the constructor,
 * exposes a fixed event name, and builds three outputs from the same data: a GAEvent of event
 * name, a derived action string and a label, a Firebase parameter map, and a Flurry string map.
 * Booleans and enums are sent to both maps as their ToString text, such as "True" or "Coins".
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;

namespace Assets.Code.Init {
  [PublicAPI]
  public class AE_CarSelected : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string car;
    public readonly bool locked;
    public string eventName => "car_selected";
    public AE_CarSelected(string car, bool locked) {
      this.car = car;
      this.locked = locked;
    }
    /// <summary>
    /// The locked flag selects the action text, e.g. locked true gives "selected_locked", and the
    /// car name becomes the label.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, locked ? "selected_locked" : "selected_unlocked", car);
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent
         .createEmptyParams()
         .addAnd("car", car.firebaseParam())
         .addAnd("locked", locked.ToString().firebaseParam());
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent
         .createEmptyParams()
         .addAnd("car", car)
         .addAnd("locked", locked.ToString());
  }
  [PublicAPI]
  public class AE_NotEnoughCoins : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    /// <summary>
    /// context becomes the action and contextItem the label of the Google Analytics event, and they
    /// go under "context" and "context_item" in both maps.
    /// </summary>
    public readonly string context, contextItem;
    public string eventName => "not_enough_coins";
    public AE_NotEnoughCoins(string context, string contextItem) {
      this.context = context;
      this.contextItem = contextItem;
    }
    public GAEvent toGA() => new GAEvent(eventName, context, contextItem);
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent
         .createEmptyParams()
         .addAnd("context", context.firebaseParam())
         .addAnd("context_item", contextItem.firebaseParam());
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent
         .createEmptyParams()
         .addAnd("context", context)
         .addAnd("context_item", contextItem);
  }

  [PublicAPI]
  public class AE_WorldUnlockConfirmation : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string worldName;
    public enum Method : byte { Coins }
    public readonly Method method;
    public readonly bool successful;
    public readonly int price;
    public string eventName => "world_unlock_confirmation";
    public AE_WorldUnlockConfirmation(
      string worldName, Method method, bool successful, int price
    ) {
      this.worldName = worldName;
      this.method = method;
      this.successful = successful;
      this.price = price;
    }
    /// <summary>
    /// The action joins method and outcome with a space, e.g. Method.Coins with successful false
    /// gives "Coins failure"; price is not part of the Google Analytics event.
    /// </summary>
    public GAEvent toGA() => new GAEvent(
      eventName, method + " " + (successful ? "success" : "failure"),
      worldName
    );
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent
         .createEmptyParams()
         .addAnd("world_name", worldName.firebaseParam())
         .addAnd("method", method.ToString().firebaseParam())
         .addAnd("successful", successful.ToString().firebaseParam())
         .addAnd("price", FirebaseEvent.param(price));
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent
         .createEmptyParams()
         .addAnd("world_name", worldName)
         .addAnd("method", method.ToString())
         .addAnd("successful", successful.ToString())
         .addAnd("price", price.ToString());
  }

  [PublicAPI]
  public class AE_IAPPurchase : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string analyticsId;
    public readonly bool success;
    public string eventName => "iap_purchase";
    public AE_IAPPurchase(string analyticsId, bool success) {
      this.analyticsId = analyticsId;
      this.success = success;
    }

    /// <summary>
    /// success maps to the action "success" or "failure" and analyticsId becomes the label; both
    /// maps use the shorter key "id".
    /// </summary>
    public GAEvent toGA() => new GAEvent(
      eventName, success ? "success" : "failure", analyticsId
    );
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent
         .createEmptyParams()
         .addAnd("id", analyticsId.firebaseParam())
         .addAnd("success", success.ToString().firebaseParam());
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent
         .createEmptyParams()
         .addAnd("id", analyticsId)
         .addAnd("success", success.ToString());
  }

  [PublicAPI]
  public class AE_RVWatchedForWorld : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string worldName;
    public string eventName => "rv_watched_for_world";
    public AE_RVWatchedForWorld(string worldName) {
      this.worldName = worldName;
    }
    /// <summary>
    /// A null action is passed, leaving the world name as the only value in the Google Analytics
    /// event.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, null, worldName);
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent
         .createEmptyParams()
         .addAnd("world_name", worldName.firebaseParam());
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent
         .createEmptyParams()
         .addAnd("world_name", worldName);
  }
}
