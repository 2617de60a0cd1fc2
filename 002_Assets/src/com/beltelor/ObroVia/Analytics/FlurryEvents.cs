using System.Collections.Generic;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;

namespace com.beltelor.ObroVia.Analytics;

/// <summary>
/// Immutable list, so callers cannot change the events sent.
/// </summary>
public interface IFlurryEvents: IAnalyticsEvent {
  /// <summary>Send Flurry events</summary>
  ImmutableList<IFlurryEvent> flurryEvents { get; }
}

/// <summary>
/// Event with - non-alphanumeric characters, example: levels-complete, ads-finished.
/// </summary>
public interface IFlurryEvent: INamedAnalyticsEvent {
  /// <summary>
  /// Parameters are string to string only.
  /// </summary>
  IDictionary<string, string> flurryParams();
}
