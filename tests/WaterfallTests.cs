/*
 * Tests the ad waterfall controller on string ads with fake networks. Each network's fetch only
 * counts calls, and the test pushes its status through a subject. Networks are tried in the given
 * order, with a 5 s fetch timeout and a 30 s minimum reset period. Every report the controller
 * makes is recorded in order.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using UnityEngine;
using Xunit;

public class WaterfallTests {
  readonly List<(AdNetwork, AdFetchReportState)> reports = new List<(AdNetwork, AdFetchReportState)>();
  readonly Dictionary<AdNetwork, Subject<IAdStatus<string>>> statuses = new Dictionary<AdNetwork, Subject<IAdStatus<string>>>();
  readonly Dictionary<AdNetwork, int> fetches = new Dictionary<AdNetwork, int>();

  public WaterfallTests() { EngineHost.reset(); }

  /// <summary>
  /// Gives the network a fresh subject and a zero count; the init's fetch just increments that
  /// count.
  /// </summary>
  AdWaterfallInit<string> network(AdNetwork n) {
    statuses[n] = new Subject<IAdStatus<string>>();
    fetches[n] = 0;
    return AdWaterfallInit.a(n, () => fetches[n]++, statuses[n]);
  }

  AdWaterfallController<string> controller(params AdNetwork[] networks) => new AdWaterfallController<string>(
    System.Array.ConvertAll(networks, network),
    new AdWaterfallControllerConfig(adFetchTimeout: 5.seconds(), resetMinPeriod: 30.seconds()),
    (n, s) => reports.Add((n, s)), Log.defaultLogger
  );

  [Fact]
  public void failedNetworkGivesWayToTheNext() {
    var c = controller(AdNetwork.AdMob, AdNetwork.MoPub);
    statuses[AdNetwork.AdMob].push(AdStatus<string>.Failure.generalInstance);
    // The first network's failure makes the controller fetch the second right away.
    Assert.Equal(1, fetches[AdNetwork.MoPub]);
    statuses[AdNetwork.MoPub].push(AdStatus<string>.GotAd.a("ad"));
    Assert.True(c.hasAd.value);
    Assert.Equal(
      new[] {
        (AdNetwork.AdMob, AdFetchReportState.Start), (AdNetwork.AdMob, AdFetchReportState.Fail),
        (AdNetwork.MoPub, AdFetchReportState.Start), (AdNetwork.MoPub, AdFetchReportState.Done)
      }, reports
    );
    // Taking the ad empties the controller, so hasAd turns false and a second retrieve returns
    // nothing.
    var ad = c.retrieveAd().get;
    Assert.Equal((AdNetwork.MoPub, "ad"), (ad.network, ad.value));
    Assert.False(c.hasAd.value);
    Assert.True(c.retrieveAd().isEmpty);
  }

  [Fact]
  public void silentNetworkIsDelayedAfterTimeoutAndLateAdStillCounts() {
    var c = controller(AdNetwork.AdMob, AdNetwork.MoPub);
    // Four seconds are within the 5 s timeout, so the second network is not fetched yet; two more
    // seconds pass the timeout.
    EngineHost.frames(4 * 60);
    Assert.Equal(0, fetches[AdNetwork.MoPub]);
    EngineHost.frames(2 * 60);
    Assert.Contains((AdNetwork.AdMob, AdFetchReportState.Delayed), reports);
    Assert.Equal(1, fetches[AdNetwork.MoPub]);
    // The delayed first network's ad arrives late and is still handed out.
    statuses[AdNetwork.AdMob].push(AdStatus<string>.GotAd.a("late"));
    Assert.Equal("late", c.retrieveAd().get.value);
  }

  [Fact]
  public void adArrivingOutOfOrderIsHandedOut() {
    var c = controller(AdNetwork.AdMob, AdNetwork.MoPub);
    // The second network, never fetched, delivers an ad anyway, and that ad is handed out.
    statuses[AdNetwork.MoPub].push(AdStatus<string>.GotAd.a("early"));
    Assert.Equal(0, fetches[AdNetwork.MoPub]);
    var ad = c.retrieveAd().get;
    Assert.Equal((AdNetwork.MoPub, "early"), (ad.network, ad.value));
  }

  [Fact]
  public void expiredReadyAdIsFetchedAgain() {
    var c = controller(AdNetwork.AdMob);
    statuses[AdNetwork.AdMob].push(AdStatus<string>.GotAd.a("ad"));
    statuses[AdNetwork.AdMob].push(AdStatus<string>.AdExpired.instance);
    Assert.Contains((AdNetwork.AdMob, AdFetchReportState.AdExpired), reports);
    Assert.False(c.hasAd.value);
    // One fetch at start and one after the expiry.
    Assert.Equal(2, fetches[AdNetwork.AdMob]);
  }

  [Fact]
  public void consumedAdRefetchesOnlyAfterResetPeriod() {
    var c = controller(AdNetwork.AdMob);
    statuses[AdNetwork.AdMob].push(AdStatus<string>.GotAd.a("ad"));
    c.retrieveAd().get.consumed();
    // 29 s is within the 30 s reset period, so there is no new fetch; after 31 s the second fetch
    // happens.
    EngineHost.frames(29 * 60);
    Assert.Equal(1, fetches[AdNetwork.AdMob]);
    EngineHost.frames(2 * 60);
    Assert.Equal(2, fetches[AdNetwork.AdMob]);
  }
}
