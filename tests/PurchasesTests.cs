/*
 * Exercises in-app billing and the licence check on the engine host. Most billing tests call
 * billing, which resets the host, creates TLPIAB for the single sku "no_ads" with a
 * RecordingAnalytics, runs three frames and takes the supported billing out of billingSupported.
 * Purchases answer unpaid unless the static OpenIAB.paid is set. The one test that sets it clears
 * it again in finally, so later tests still see unpaid answers. The licence tests pass an RSA
 * public key to LVLChecker.check and read the reason after one frame. LicensingServer.signingKey
 * is swapped during a test and always restored.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Security.Cryptography;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Android;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Purchases;
using LicensingService;
using OnePF;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class PurchasesTests {

  /// <summary>
  /// keepPrefs is handed to EngineHost.reset, so a second call can act as a restart that reads what
  /// the first call left in PlayerPrefs. The double get expects billingSupported to have completed
  /// within three frames with support present.
  /// </summary>
  static (ITLPIAB, ITLPSupportedIAB, RecordingAnalytics) billing(bool keepPrefs = false) {
    EngineHost.reset(keepPrefs);
    var analytics = new RecordingAnalytics();
    var iab = TLPIAB.create(analytics, new TLPIAB.AndroidInitData("key"), ImmutableArray.Create("no_ads"));
    EngineHost.frames(3);
    return (iab, iab.billingSupported.value.get.get, analytics);
  }

  /// <summary>
  /// Every purchase and consume result goes through here: three frames, then the value is read at
  /// once, so the future must have completed by then.
  /// </summary>
  static A settle<A>(Future<A> f) {
    EngineHost.frames(3);
    return f.value.get;
  }

  [Fact]
  public void buyingNoAdsIsAnsweredUnpaidAndAdsStayOn() {
    var (iab, supported, analytics) = billing();
    // Sku details are known before any purchase, carrying OpenIAB.defaultPrice.
    Assert.Equal(F.some(new LORVARELSku("no_ads", OpenIAB.defaultPrice)), iab.getPurchase("no_ads").details.value);
    // An unpaid purchase completes with none rather than failing the future.
    Assert.Equal(F.none<LORVARELPurchase>(), settle(supported.purchaseProduct("no_ads")));
    Assert.False(iab.getPurchase("no_ads").everBeenPurchased.value);
    Assert.False(new IAPData("no_ads").noAdsPurchased(iab).value);
    // The pref either does not exist or is zero; either one counts as not bought.
    Assert.False(PlayerPrefs.HasKey("purchase|no_ads") && PlayerPrefs.GetInt("purchase|no_ads") != 0);
    // Single requires exactly one analytics event, and it must be a purchase event whose error
    // code is user-cancelled.
    var error = Assert.IsType<AE_TLPIAB_Purchase>(analytics.events.Single()).error.get;
    Assert.Equal(OpenIAB.BILLING_RESPONSE_RESULT_USER_CANCELED, error.errorNo);
  }

  // The first scene sells its cars: a locked car's unlock screen shows its price; unpaid, it stays locked.
  [Fact]
  public void aLockedCarOfTheFirstSceneShowsItsPriceAndAnUnpaidBuyKeepsItLocked() {
    EngineHost.reset();
    var server = new ConfigService.ConfigServer();
    // The config server listens on a port just found free, and the first scene fetches its configs
    // from there.
    FirstScene.pointConfigsAt(server.start(RemoteConfigTests.freePort()));
    FirstScene.build();
    // Polls up to 600 frames, sleeping 5 ms between them, until the start screen exists.
    for (var i = 0; i < 600 && !UIHost.find("StartScreen"); i++) { EngineHost.frame(); System.Threading.Thread.Sleep(5); }
    server.stop();
    // Each name is also the assertion message, so a failed tap reports which button it was.
    foreach (var name in new[] { "Play", "World1", "LevelButtonTemplate(Clone)" })
      Assert.True(UIHost.tap(UIHost.find(name)), name);
    // The served config shows two cars a page: the pad's right trigger turns to the locked ones.
    var pad = new InControl.InputDevice();
    InControl.InputManager.AttachDevice(pad);
    // A press followed by a release, each with two frames after it, makes one trigger pull.
    foreach (var down in new[] { true, false }) {
      pad.press(InControl.InputControlType.RightTrigger, down);
      EngineHost.frames(2);
    }
    InControl.InputManager.DetachDevice(pad);
    Assert.True(UIHost.tap(UIHost.find("Car3")));
    Assert.Equal(OpenIAB.defaultPrice, UIHost.find("Price").GetComponent<UnityEngine.UI.Text>().text);
    Assert.True(UIHost.tap(UIHost.find("Buy")));
    EngineHost.frames(3);
    // Escape leaves the unlock screen, and the car list must still label Car2A as locked after the
    // unpaid buy.
    EngineHost.key(KeyCode.Escape, true);
    EngineHost.frame();
    Assert.Contains(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text == "Car2A (locked)");
  }

  [Fact]
  public void paidPurchaseIsKeptInPrefsAndConsumed() {
    // OpenIAB.paid is static and shared with every other test, so finally resets it even when an
    // assertion throws.
    OpenIAB.paid = true;
    try {
      var (iab, supported, _) = billing();
      var purchase = settle(supported.purchaseProduct("no_ads").purchased()).get;
      Assert.True(iab.getPurchase("no_ads").everBeenPurchased.value);
      // A paid consume answers none, meaning no error text; the cancelled purchase in the next
      // test answers some.
      Assert.Equal(F.none<string>(), settle(purchase.consume()));
      // A second billing that keeps prefs still sees the purchase, so it survives a restart even
      // after consume.
      var (restarted, _, _) = billing(keepPrefs: true);
      Assert.True(restarted.getPurchase("no_ads").everBeenPurchased.value);
    } finally {
      OpenIAB.paid = false;
    }
  }

  [Fact]
  public void consumeOfUnpaidPurchaseFailsAndEmptySkuIsRejected() {
    var (iab, _, _) = billing();
    // A purchase built directly in CANCELLED state, holding a serialized OpenIAB Purchase of the
    // same sku.
    var cancelled = new LORVARELPurchase("no_ads", LORVARELPurchase.State.CANCELLED, new Purchase("no_ads", 1).Serialize());
    Assert.True(settle(cancelled.consume()).isSome);
    // Looking up an empty sku throws instead of returning a purchase.
    Assert.Throws<ArgumentException>(() => iab.getPurchase(""));
  }

  [Fact]
  public void billingWaitsWithoutPlatformInitData() {
    EngineHost.reset();
    // With DoNotInitializeInitData, billingSupported is still uncompleted after three frames,
    // unlike the AndroidInitData used by billing.
    var iab = TLPIAB.create(new RecordingAnalytics(), TLPIAB.DoNotInitializeInitData.instance, ImmutableArray.Create("no_ads"));
    EngineHost.frames(3);
    Assert.False(iab.billingSupported.value.isSome);
  }

  [Fact]
  public void iapValidationNormalisesSkuAndTitle() {
    var iap = new IAP { androidSku = "Gold Pack!", defaultLanguageListing = new IAPListing { title = new string('t', 60) } };
    iap.onValidate();
    // onValidate turns "Gold Pack!" into "gold_pack_" (lower case, space and ! each becoming _)
    // and cuts the 60-character title to 55.
    Assert.Equal(("gold_pack_", 55), (iap.androidSku, iap.defaultLanguageListing.title.Length));
    Assert.Empty(iap.validate);
    // A blank sku and an empty title each add one message, sku first.
    iap.androidSku = " ";
    iap.defaultLanguageListing.title = "";
    Assert.Equal(new[] { "androidSku cannot be empty", "defaultLanguageListing: title can't be empty" }, iap.validate);
  }

  /// <summary>
  /// One 2048-bit key is shared by both licence tests as the key the check verifies against.
  /// </summary>
  static readonly RSA appKey = RSA.Create(2048);

  /// <summary>
  /// Passes a Duration of 5000 and the key's SubjectPublicKeyInfo bytes, then runs one frame; some
  /// holds the reason the licence was refused.
  /// </summary>
  static Option<string> checkLicence(RSA key) {
    var result = LVLChecker.check(new Duration(5000), key.ExportSubjectPublicKeyInfo());
    EngineHost.frame();
    return result.value.get;
  }

  [Fact]
  public void licenceIsRefusedWithItsReason() {
    EngineHost.reset();
    Assert.Equal(F.some("Cannot validate server response!"), checkLicence(appKey));
  }

  [Fact]
  public void licenceSignedWithTheAppKeyIsStillRefusedByItsResponseCode() {
    EngineHost.reset();
    // The server's key is saved here and put back in finally, so other tests see it unchanged.
    var serverKey = LicensingServer.signingKey;
    try {
      LicensingServer.signingKey = appKey;
      // Once the server signs with the key the check is given, verification no longer refuses it,
      // and the refusal comes from the response code instead.
      Assert.StartsWith("Bad response code", checkLicence(LicensingServer.signingKey).get);
      // A fresh 1024-bit key, given to the check as well, is refused as unverifiable again.
      LicensingServer.signingKey = RSA.Create(1024);
      Assert.Equal(F.some("Cannot validate server response!"), checkLicence(LicensingServer.signingKey));
    } finally {
      LicensingServer.signingKey = serverKey;
    }
  }
}
