// Stand-in for the Flurry Analytics SDK's agent: records and logs every logged event.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android;

namespace Flurry {
  public class FlurryAgentStandIn : IFlurryAgent {
    public readonly List<KeyValuePair<string, IReadOnlyDictionary<string, string>>> logged =
      new List<KeyValuePair<string, IReadOnlyDictionary<string, string>>>();

    public void logEvent(string eventName) => logEvent(eventName, Enumerable.Empty<KeyValuePair<string, string>>());

    public void logEvent(string eventName, IEnumerable<KeyValuePair<string, string>> parameters) {
      logged.Add(new KeyValuePair<string, IReadOnlyDictionary<string, string>>(
        eventName, parameters.ToDictionary(kv => kv.Key, kv => kv.Value)
      ));
      Debug.Log($"Flurry event: {eventName}({string.Join(", ", logged[logged.Count - 1].Value)})");
    }
  }
}
