/*
 * Sends events through the analytics dispatcher and checks what reaches the GA client, the
 * Firebase logger and the Flurry agent. The constructor resets the engine and clears the static
 * list of logged Firebase events, so counts start at zero, and xUnit builds a new GA client per
 * test. Whitelists on the shared settings instance decide, per backend, which event names get
 * through.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Init;
using Assets.Code.Init.LocalNotification;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android;
using Firebase;
using Flurry;
using GoogleAnalytics;
using UnityEngine;
using Xunit;

public class DeliveryTests {
  readonly RecordingGAClient ga = new RecordingGAClient();

  public DeliveryTests() {
    EngineHost.reset();
    FirebaseAnalyticsStandIn.logged.Clear();
  }

  static readonly AE_TLPIAB_Purchase purchaseError =
    new AE_TLPIAB_Purchase("no_ads", F.some(new AE_TLPIAB_Purchase.Error(7, "boom")));

  [Fact]
  public void reportDeliversThroughWhitelists() {
    var analytics = CyteRoImpl.create(ga, new FlurryAgentStandIn(), Log.defaultLogger);
    analytics.report(purchaseError);
    var hit = Assert.IsType<GAEvent>(Assert.Single(ga.hits));
    Assert.Equal(("tlpiab_purchase", "error", "boom"), (hit.eventName, hit.category, hit.action));
    var fb = Assert.Single(FirebaseAnalyticsStandIn.logged);
    Assert.Equal(("tlpiab_purchase", 7L, "boom"), (fb.name, fb.parameters["errorNo"], fb.parameters["error"]));

    // With a GA whitelist that leaves out tlpiab_purchase, the repeat report is dropped for GA but
    // still logged by Firebase, whose whitelist names it.
    CyteRoSettings.instance.gaWhitelist.value = ImmutableHashSet.Create("level_start");
    CyteRoSettings.instance.firebaseWhitelist.value = ImmutableHashSet.Create("tlpiab_purchase");
    analytics.report(purchaseError);
    Assert.Single(ga.hits);
    Assert.Equal(2, FirebaseAnalyticsStandIn.logged.Count);
    // skipWhitelist lets this third report reach GA despite its whitelist.
    analytics.report(purchaseError, skipWhitelist: true);
    Assert.Equal(2, ga.hits.Count);
  }

  [Fact]
  public void eventsDeclaringParamsReachFirebaseAndFlurry() {
    var flurry = new FlurryAgentStandIn();
    var analytics = new CyteRoImpl(
      ga, F.some(FirebaseAnalytics.instance), F.some<IFlurryAgent>(flurry), Option<Url>.None,
      CyteRoSettings.instance, Log.defaultLogger
    );
    // A screen view becomes a GA app view and carries its name as the name parameter for Firebase
    // and Flurry.
    analytics.report(new AE_ScreenView("garage"));
    Assert.Equal("garage", Assert.IsType<GAAppView>(Assert.Single(ga.hits)).screenName);
    Assert.Equal("garage", Assert.Single(FirebaseAnalyticsStandIn.logged).parameters["name"]);
    Assert.Equal("garage", Assert.Single(flurry.logged).Value["name"]);
  }

  [Fact]
  public void invalidFirebaseEventIsNotSentButOthersAre() {
    // A 150-character parameter value makes the Firebase event invalid, so nothing is logged
    // there, while GA still gets its hit.
    var longValue = new Dictionary<string, string> { {"k", new string('x', 150)} };
    CyteRoImpl.create(ga, null, Log.defaultLogger)
      .report(new AE_LocalNotificationScheduled(LocalNotificationId.DAILY_REWARD, DateTime.Now, longValue));
    Assert.Single(ga.hits);
    Assert.Empty(FirebaseAnalyticsStandIn.logged);
  }
}
