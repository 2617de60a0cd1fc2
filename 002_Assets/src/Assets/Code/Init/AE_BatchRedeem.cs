/*
 * Define three analytics events, for a batch code redeem, a batch restore and a parental gate
 * check. Each has a fixed event name and converters into a Google Analytics event, a Firebase
 * parameter map and a Flurry parameter map. For the two batch events, an empty failure option
 * means success and a present one holds the error text.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Functional;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using static com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics.FirebaseEventExts;

namespace Assets.Code.Init {
  // %INTEGRATION%
  public class AE_BatchRedeem : IConvertableToGAEvent, IFirebaseEvent, INamedAnalyticsEvent, IFlurryEvent {
    public string eventName { get { return "batch_redeem"; } }
    public readonly string code;
    public readonly Option<string> failure;

    public AE_BatchRedeem(string code, Option<string> failure) {
      this.code = code;
      this.failure = failure;
    }

    /// <summary>
    /// Action is "success" or "error" by whether failure holds a value; the label is the code on
    /// success and the failure text passed through trimTo(500) on error.
    /// </summary>
    public GAEvent toGA() =>
      new GAEvent(eventName, failure.fold("success", "error"),
        failure.fold(code, a => a.trimTo(500)));

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("code", code.firebaseParam(FirebaseEvent.Trim.DoNotTrim))
        .addOptAnd("failure", failure.map(a => a.firebaseParam(FirebaseEvent.Trim.KeepLeftSide)));

    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams()
        .addAnd("code", code)
        .addOptAnd("failure", failure);
  }

  // %INTEGRATION%
  public class AE_BatchRestore : IConvertableToGAEvent, IFirebaseEvent, INamedAnalyticsEvent, IFlurryEvent {
    public string eventName { get { return "batch_restore"; } }
    public readonly Option<string> failure;

    public AE_BatchRestore(Option<string> failure) {
      this.failure = failure;
    }

    /// <summary>
    /// With no code to report, a successful restore gets a null label and a failed one gets the
    /// trimmed failure text.
    /// </summary>
    public GAEvent toGA() =>
      new GAEvent(eventName, failure.fold("success", "error"), 
        failure.fold(null as string, a => a.trimTo(500)));

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addOptAnd("failure", failure.map(a => a.firebaseParam(FirebaseEvent.Trim.KeepLeftSide)));

    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams()
        .addOptAnd("failure", failure);
  }

  // %INTEGRATION%
  public class AE_ParentalGate : IConvertableToGAEvent, IFirebaseEvent, INamedAnalyticsEvent, IFlurryEvent {
    public readonly bool passed;

    public string eventName { get { return "parental_gate"; } }

    public AE_ParentalGate(bool passed) {
      this.passed = passed;
    }

    /// <summary>
    /// GA gets "Success" or "Failed"; Firebase and Flurry get the bool's ToString text, "True" or
    /// "False".
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, passed ? "Success" : "Failed");

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().addAnd("passed", passed.ToString().firebaseParam(FirebaseEvent.Trim.DoNotTrim));

    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams().addAnd("passed", passed.ToString());
  }
}
