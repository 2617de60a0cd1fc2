/*
 * Gives local notification analytics events a shared base, with two subclasses that differ only in
 * event name, one for scheduling and one for opening. The base holds the notification id, the time
 * and optional user data. firebaseParams builds the full parameter map, and flurryParams reuses
 * it, turning every value into a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Functional;
using static com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics.FirebaseEventExts;

namespace Assets.Code.Init {
  // %INTEGRATION%
  public abstract class AE_LocalNotificationBase : IConvertableToGAEvent, IFirebaseEvent, INamedAnalyticsEvent, IFlurryEvent {
    readonly LocalNotification.LocalNotificationId id;
    readonly DateTime at;
    readonly Option<IDictionary<string, string>> userDataOpt;

    public AE_LocalNotificationBase(LocalNotification.LocalNotificationId id, DateTime at, IDictionary<string, string> userData = null) {
      this.id = id;
      this.at = at;
      // opt() wraps the userData argument, which defaults to null, so firebaseParams loops over it
      // instead of checking for null.
      userDataOpt = userData.opt();
    }

    public abstract string eventName { get; }

    public GAEvent toGA() => new GAEvent(eventName, id.ToString());

    public IDictionary<string, OneOf<string,long,double>> firebaseParams() {
      // Time of day is sent both as hour, minute and second and as a single count: for 14:30:15,
      // at minus its date is 14*3600+30*60+15 = 52215 seconds.
      var attr =
        FirebaseEvent.createEmptyParams()
          .addAnd("notification_id", id.id.ToString().firebaseParam(FirebaseEvent.Trim.DoNotTrim))
          .addAnd("at", at.ToString().firebaseParam(FirebaseEvent.Trim.DoNotTrim))
          .addAnd("hour", FirebaseEvent.param(at.Hour))
          .addAnd("minute", FirebaseEvent.param(at.Minute))
          .addAnd("second", FirebaseEvent.param(at.Second))
          .addAnd("seconds_from_day_start", ((at - at.Date).TotalSeconds).roundToLong().firebaseParam());
      // Each user data entry is added with a ud_ prefix, which none of the fixed keys use, so user
      // keys cannot match them.
      foreach (var userData in userDataOpt)
      foreach (var kv in userData)
        attr.Add($"ud_{kv.Key}", kv.Value.firebaseParam(FirebaseEvent.Trim.DoNotTrim));
      return attr;
    }

    public IDictionary<string, string> flurryParams() =>
      firebaseParams().ToDictionary(_ => _.Key, _ => _.Value.fold(
        s => s,
        l => l.ToString(),
        d => d.ToString()
      ));
  }

  public class AE_LocalNotificationScheduled : AE_LocalNotificationBase {
    public override string eventName => "local_notification_scheduled";

    public AE_LocalNotificationScheduled(LocalNotification.LocalNotificationId id, DateTime at, IDictionary<string, string> userData = null)
    : base(id, at, userData)
    { }
  }

  public class AE_LocalNotificationOpened : AE_LocalNotificationBase {
    public override string eventName => "local_notification_opened";

    public AE_LocalNotificationOpened(LocalNotification.LocalNotificationId id, DateTime at, IDictionary<string, string> userData = null)
    : base(id, at, userData)
    { }
  }
}
