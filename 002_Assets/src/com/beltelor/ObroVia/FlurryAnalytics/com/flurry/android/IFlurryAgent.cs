/*
 * Declares logging an event by name, either alone or with string key-value parameters.
 */
namespace com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android;
using System.Collections.Generic;

public interface IFlurryAgent {
  void logEvent(string eventName);
  void logEvent(string eventName, IEnumerable<KeyValuePair<string, string>> parameters);
}
