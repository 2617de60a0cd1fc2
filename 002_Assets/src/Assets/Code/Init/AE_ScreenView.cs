/*
 * Represents a "screen_view" analytics event for one screen name and converts it for three back
 * ends: a Google Analytics app view built only from the screen name, and Firebase and Flurry maps
 * that each hold the screen name under the key "name".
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
  public class AE_ScreenView : IConvertableToGAAppView, IFirebaseEvent, IFlurryEvent {
    public readonly string screenName;
    public string eventName => "screen_view";
    public AE_ScreenView(string screenName) {
      this.screenName = screenName;
    }
    public GAAppView toGA() => new GAAppView(screenName);
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().addAnd("name", screenName.firebaseParam());
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams().addAnd("name", screenName);
  }
}
