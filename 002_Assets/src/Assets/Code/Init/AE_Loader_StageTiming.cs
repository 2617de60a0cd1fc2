/*
 * Records how long one loader stage took and how long loading has taken in total. The stage name
 * goes to GA as an event plus two timings, and to Firebase and Flurry as a name with both
 * durations in milliseconds.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;

namespace Assets.Code.Init {
  public class AE_Loader_StageTiming : IConvertableToGAEvent, INamedAnalyticsEvent, IConvertableToGATimings, IFirebaseEvent, IFlurryEvent {
    public string eventName => "loader_timing";
    public readonly string stageName;
    public readonly Duration elapsedStage;
    public readonly Duration elapsedTotal;

    public AE_Loader_StageTiming(string stageName, Duration elapsedStage, Duration elapsedTotal) {
      this.stageName = stageName;
      this.elapsedStage = elapsedStage;
      this.elapsedTotal = elapsedTotal;
    }

    /// <summary>
    /// Both GA interfaces declare a parameterless toGA with different return types, so each is
    /// implemented explicitly and can be reached only through a cast to its interface. The event
    /// has a null action and the stage name as label.
    /// </summary>
    GAEvent IConvertableToGAEvent.toGA() => new GAEvent(eventName, null, stageName);

    IEnumerable<GATiming> IConvertableToGATimings.toGA() =>
      new[] {
        new GATiming(eventName, "total", elapsedTotal.millis, stageName),
        new GATiming(eventName, "stage", elapsedStage.millis, stageName),
      };

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("stage_name", stageName.firebaseParam(FirebaseEvent.Trim.DoNotTrim))
        .addAnd("elapsed_stage", FirebaseEvent.param(elapsedStage.millis))
        .addAnd("elapsed_total", FirebaseEvent.param(elapsedTotal.millis));

    /// <summary>
    /// Flurry values are strings, so the millisecond counts are sent as their ToString text.
    /// </summary>
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams()
        .addAnd("stage_name", stageName)
        .addAnd("elapsed_stage", elapsedStage.millis.ToString())
        .addAnd("elapsed_total", elapsedTotal.millis.ToString());
  }
}
