using System.Runtime.CompilerServices;

namespace com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.GoogleAnalytics;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Immutable;

/// <summary>
/// Marker interface with no members; senders check for the richer interfaces.
/// </summary>
public interface IAnalyticsEvent { }

/// <summary>
/// Every named event below shares this one eventName.
/// </summary>
public interface INamedAnalyticsEvent: IAnalyticsEvent {
  /// <summary>Event name with no spaces or non-alphanumeric characters, example: level_complete</summary>
  string eventName { get; }
}
