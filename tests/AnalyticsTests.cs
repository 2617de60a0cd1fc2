/*
 * Checks how analytics events render for each backend (GA event fields, Firebase typed parameters,
 * Flurry string maps and the crunchy type with its extra parameters), the hit order submit sends
 * to a GA client, and how Firebase validation reports failures. The assembly attribute turns off
 * parallel runs for every test class, so tests that reset EngineHost or change shared settings
 * never overlap.
 */
using System.Collections.Generic;
using Assets.Code.Init;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.ObroVia.Analytics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AnalyticsTests {
  /// <summary>
  /// Keeps every hit in call order, whatever its kind, so a test can check both the hit types and
  /// their sequence.
  /// </summary>
  class RecordingGA : IGAClient {
    public readonly List<object> hits = new List<object>();
    public void Event(GAEvent data) => hits.Add(data);
    public void AppView(GAAppView data) => hits.Add(data);
    public void Item(GAItem data) => hits.Add(data);
    public void Timing(GATiming data) => hits.Add(data);
  }

  [Fact]
  public void purchaseErrorRendersForEveryBackend() {
    // Error code 7 with message boom: the message becomes the GA action, and the code becomes a
    // long Firebase parameter and the string 7 in the Flurry and crunchy maps.
    var evt = new AE_TLPIAB_Purchase("no_ads", F.some(new AE_TLPIAB_Purchase.Error(7, "boom")));
    var ga = evt.toGA();
    Assert.Equal(("tlpiab_purchase", "error", "boom"), (ga.eventName, ga.category, ga.action));
    var firebase = evt.firebaseParams();
    // fold takes one branch per case, so mapping the long and double cases to null makes this fail
    // unless sku is stored as a string.
    Assert.Equal("no_ads", firebase["sku"].fold(s => s, l => null, d => null));
    Assert.Equal(7L, firebase["errorNo"].fold(s => 0, l => l, d => 0));
    Assert.Equal(new Dictionary<string, string> { {"sku", "no_ads"}, {"errorNo", "7"}, {"error", "boom"} }, evt.flurryParams());
    Assert.Equal("tlpiab-purchase", evt.crunchy.type);
    // Unlike the Flurry map, the crunchy map keeps the code but not the message.
    Assert.Equal(new Dictionary<string, string> { {"sku", "no_ads"}, {"errorNo", "7"} }, evt.crunchy.crunchyExtraParams);
  }

  [Fact]
  public void purchaseSuccessReportsSkuAsAction() {
    // With no error the category is success and the SKU moves into the action.
    var ga = new AE_TLPIAB_Purchase("no_ads", F.none<AE_TLPIAB_Purchase.Error>()).toGA();
    Assert.Equal(("success", "no_ads"), (ga.category, ga.action));
    Assert.False(new AE_TLPIAB_Purchase("no_ads", Option<AE_TLPIAB_Purchase.Error>.None).flurryParams().ContainsKey("error"));
  }

  [Fact]
  public void unitsDifferBetweenGAAndOtherBackends() {
    var evt = new AE_LORVARELAds_OGuryFetchExpired(30.seconds());
    // The same 30-second timeout goes to GA as 30 and to Flurry as 30000, in milliseconds.
    Assert.Equal("30", evt.toGA().action);
    Assert.Equal("30000", evt.flurryParams()["timeout"]);
    var crunchy = new AE_LORVARELAds_AdFetch(AdNetwork.AdMob, AdType.Banner, AdFetchReportState.NoFill).crunchy;
    Assert.Equal(("ad-fetch", "admob", "banner", "no-fill"),
      (crunchy.type, crunchy.crunchyExtraParams["network"], crunchy.crunchyExtraParams["ad-type"], crunchy.crunchyExtraParams["kind"]));
    Assert.Equal("no-fill", CrunchyHelpers.networkOptStr.asString(F.none<AdNetwork>()));
  }

  [Fact]
  public void submitSendsEventsThenTimingsInOrder() {
    var ga = new RecordingGA();
    // A 300 ms stage inside a 1500 ms total: submit sends the event with a null category, then the
    // total timing, then the stage timing.
    new AE_Loader_StageTiming("ModelsInit", 300.millis(), 1500.millis()).submit(ga);
    Assert.Collection(ga.hits,
      h => Assert.Equal(("loader_timing", null, "ModelsInit"), (((GAEvent) h).eventName, ((GAEvent) h).category, ((GAEvent) h).action)),
      h => Assert.Equal(("total", 1500), (((GATiming) h).variable, ((GATiming) h).millis)),
      h => Assert.Equal(("stage", 300), (((GATiming) h).variable, ((GATiming) h).millis))
    );
  }

  [Fact]
  public void firebaseEventListsEveryBrokenRule() {
    // The hand-built event's name and key are both malformed, and the Left holds two errors, so
    // validation gathers every failure instead of stopping at the first.
    Assert.True(new AE_TLPIAB_Purchase("no_ads", F.none<AE_TLPIAB_Purchase.Error>()).toFirebase().isRight);
    var invalid = com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics.FirebaseEvent.a(
      "1bad name", new Dictionary<string, OneOf<string, long, double>> { {"bad key", new OneOf<string, long, double>(1L)} }
    );
    Assert.Equal(2, invalid.leftValue.get.Count);
  }
}
