/*
 * Represents a generic "on_trigger" analytics event carrying an action string and a label string,
 * and turns those two values into three payloads: a GAEvent built from the event name, action and
 * label in that order, a Firebase parameter map, and a Flurry string map.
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
  public class AE_OnTrigger : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string action;
    public readonly string label;
    public string eventName => "on_trigger";
    public AE_OnTrigger(string action, string label) {
      this.action = action;
      this.label = label;
    }

    public GAEvent toGA() => new GAEvent(eventName, action, label);
    /// <summary>
    /// Both this map and the Flurry map use the keys "action" and "label".
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent
         .createEmptyParams()
         .addAnd("action", action.firebaseParam())
         .addAnd("label", label.firebaseParam());
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent
         .createEmptyParams()
         .addAnd("action", action)
         .addAnd("label", label);
  }
}
