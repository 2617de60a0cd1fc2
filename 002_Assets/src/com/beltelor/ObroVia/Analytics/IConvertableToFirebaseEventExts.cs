/*
 * Turns any IFirebaseEvent into a FirebaseEvent.
 */
using com.beltelor.LORVARELLib.Functional;
using System.Collections.Immutable;
using FirebaseEvent = com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics.FirebaseEvent;

namespace com.beltelor.ObroVia.Analytics {
  public static class IConvertableToFirebaseEventExts {
    /// <summary>
    /// Passes the event's name and Firebase parameters to FirebaseEvent.a and returns its Either: a
    /// list of strings on the left or the built event on the right.
    /// </summary>
    public static Either<ImmutableList<string>, FirebaseEvent> toFirebase(this IFirebaseEvent evt) =>
      FirebaseEvent.a(evt.eventName, evt.firebaseParams());
  }
}
