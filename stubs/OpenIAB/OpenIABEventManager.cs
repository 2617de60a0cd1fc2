// Stand-in for the OpenIAB plug-in's event manager component (global namespace): receives the
// store's answers and raises them as static events, one frame after the call.
using System;
using System.Collections.Generic;
using OnePF;
using UnityEngine;

/// <summary>
/// Update runs only answers queued before it began, each raising its static event a frame after the
/// store call; answers queued by handlers wait another frame.
/// </summary>
public class OpenIABEventManager : MonoBehaviour {
  public static event Action billingSupportedEvent;
  public static event Action<string> billingNotSupportedEvent;
  public static event Action<Inventory> queryInventorySucceededEvent;
  public static event Action<string> queryInventoryFailedEvent;
  public static event Action<Purchase> purchaseSucceededEvent;
  public static event Action<int, string> purchaseFailedEvent;
  public static event Action<Purchase> consumePurchaseSucceededEvent;
  public static event Action<string> consumePurchaseFailedEvent;

  internal readonly Queue<Action> answers = new Queue<Action>();

  void Awake() {
    gameObject.name = GetType().Name;
    DontDestroyOnLoad(gameObject);
  }

  void Update() {
    for (var n = answers.Count; n > 0; n--) answers.Dequeue()();
  }

  internal static void billingSupported() => billingSupportedEvent?.Invoke();
  internal static void queryInventorySucceeded(Inventory inventory) => queryInventorySucceededEvent?.Invoke(inventory);
  internal static void queryInventoryFailed(string error) => queryInventoryFailedEvent?.Invoke(error);
  internal static void purchaseSucceeded(Purchase purchase) => purchaseSucceededEvent?.Invoke(purchase);
  internal static void purchaseFailed(int errorNo, string error) => purchaseFailedEvent?.Invoke(errorNo, error);
  internal static void consumePurchaseSucceeded(Purchase purchase) => consumePurchaseSucceededEvent?.Invoke(purchase);
  internal static void consumePurchaseFailed(string error) => consumePurchaseFailedEvent?.Invoke(error);
}
