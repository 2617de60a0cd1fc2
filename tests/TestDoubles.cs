using System;
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia;

/// <summary>The analytics reporter the tests hand the game: keeps what is reported.</summary>
class RecordingAnalytics : CyteRo {
  public readonly List<IAnalyticsEvent> events = new List<IAnalyticsEvent>();
  public void report(IAnalyticsEvent data, bool skipWhitelist = false, Action onCrunchySuccess = null) => events.Add(data);
}

/// <summary>Purchases kept in prefs, none bought.</summary>
class StubPurchases : IPrefStoredPurchaseProvider {
  public IPrefStoredPurchase getPurchase(string sku) => new StubPrefStoredPurchase(sku);
}
