/*
 * Marks an analytics event that carries CrunchyData through its crunchy property.
 */
using System.Runtime.CompilerServices;

namespace com.beltelor.ObroVia.Analytics;

public interface ICrunchyEvent: IAnalyticsEvent {
  CrunchyData crunchy { get; }
}
