/*
 * Consumes store purchases through OpenIAB, turning its global success and failure events into one
 * future per purchase. Every request goes through a shared queue created with a limit of 1.
 */
using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;

namespace com.beltelor.ObroVia {
  public static class LORVARELPurchaseExts {
    static readonly ASyncNAtATimeQueue<LORVARELPurchase, Option<string>> consumeQueue =
      ASyncNAtATimeQueue.a<LORVARELPurchase, Option<string>>(
        (purchase, promise) => {
          // The handlers start as null so each lambda can name the other when unsubscribing. The
          // first event to arrive detaches both, then completes the promise with None on success
          // or the error text on failure.
          Action<OnePF.Purchase> onSuccess = null;
          Action<string> onError = null;
          Action unsubscribe = () => {
            OpenIABEventManager.consumePurchaseSucceededEvent -= onSuccess;
            OpenIABEventManager.consumePurchaseFailedEvent -= onError;
          };
          onSuccess = _purchase => {
            unsubscribe();
            promise.tryComplete(Option<string>.None);
          };
          onError = error => {
            unsubscribe();
            promise.tryComplete(error.some());
          };
          OpenIABEventManager.consumePurchaseSucceededEvent += onSuccess;
          OpenIABEventManager.consumePurchaseFailedEvent += onError;
          // The stored serialized string, produced by toLorvarel, is rebuilt into an OpenIAB
          // purchase here.
          OnePF.OpenIAB.consumeProduct(new OnePF.Purchase(purchase.openIABSerialized));
        },
        (ushort) 1
      );

    /// Will remove purchase and return error if one happens.
    public static Future<Option<string>> consume(this LORVARELPurchase purchase) =>
      consumeQueue.enqueue(purchase);
  }
}
