namespace com.beltelor.ObroVia.Analytics;
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;

/// <summary>
/// Marker of every event that renders itself for Google Analytics, in one of the shapes below.
/// </summary>
public interface IConvertableToGA { }

/// <summary>
/// Each variant returns a different GA shape from toGA, so a type implements one.
/// </summary>
public interface IConvertableToGAAppView: IConvertableToGA, INamedAnalyticsEvent {
  GAAppView toGA();
}

public interface IConvertableToGAEvent: IConvertableToGA, INamedAnalyticsEvent {
  GAEvent toGA();
}

/// <summary>
/// Plural forms return a sequence, which can be empty.
/// </summary>
public interface IConvertableToGAEvents: IConvertableToGA, INamedAnalyticsEvent {
  IEnumerable<GAEvent> toGA();
}

public interface IConvertableToGATiming: IConvertableToGA, INamedAnalyticsEvent {
  GATiming toGA();
}

public interface IConvertableToGATimings: IConvertableToGA, INamedAnalyticsEvent {
  IEnumerable<GATiming> toGA();
}
