/*
 * A named analytics event whose Firebase parameters map each key to a string, long or double value
 * held in a OneOf.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.Analytics;

public interface IFirebaseEvent: INamedAnalyticsEvent {
  IDictionary<string, OneOf<string, long, double>> firebaseParams();
}
