/*
 * Duration holds a span of time as a whole number of milliseconds and converts to and from
 * seconds, TimeSpan, and int or float shorthand extensions. Comparison, equality, hashing and
 * arithmetic all work on the millis field alone, and a Duration can be added to a DateTime. Config
 * reads a Duration as float seconds. Its Numeric instance builds values with fromSeconds, so
 * fromInt(1) gives 1000 ms.
 */
using System;
using com.beltelor.LORVARELLib.Configuration;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>A span of time with millisecond precision.</summary>
  public struct Duration : IEquatable<Duration>, IComparable<Duration> {
    public readonly int millis;

    public Duration(int millis) { this.millis = millis; }
    /// <summary>
    /// The cast drops any fraction of a millisecond, so 1.9 ms becomes 1.
    /// </summary>
    public Duration(TimeSpan span) : this((int) span.TotalMilliseconds) { }

    public static Duration fromSeconds(int seconds) => new Duration(seconds * 1000);
    /// <summary>
    /// Rounds to the nearest millisecond instead of truncating, so 0.25f gives 250.
    /// </summary>
    public static Duration fromSeconds(float seconds) => new Duration((int) Math.Round(seconds * 1000));

    /// <summary>
    /// Float division keeps the fraction, so 1500 ms gives 1.5.
    /// </summary>
    public float seconds => millis / 1000f;
    public TimeSpan toTimeSpan => TimeSpan.FromMilliseconds(millis);

    /// <summary>Reads a number of seconds, such as 30 or 0.5.</summary>
    public static readonly Config.Parser<Duration> configParser = Config.floatParser.map(fromSeconds);

    /// <summary>Steps of one second.</summary>
    public static readonly typeclasses.Numeric<Duration> numeric =
      new typeclasses.Numeric.Lambda<Duration>((a, b) => a + b, fromSeconds);

    public static Duration operator +(Duration a, Duration b) => new Duration(a.millis + b.millis);
    public static Duration operator -(Duration a, Duration b) => new Duration(a.millis - b.millis);
    public static bool operator >=(Duration a, Duration b) => a.millis >= b.millis;
    public static bool operator <=(Duration a, Duration b) => a.millis <= b.millis;
    public static bool operator >(Duration a, Duration b) => a.millis > b.millis;
    public static bool operator <(Duration a, Duration b) => a.millis < b.millis;
    public static bool operator ==(Duration a, Duration b) => a.millis == b.millis;
    public static bool operator !=(Duration a, Duration b) => a.millis != b.millis;
    public static DateTime operator +(DateTime a, Duration b) => a.AddMilliseconds(b.millis);

    public int CompareTo(Duration other) => millis.CompareTo(other.millis);
    public bool Equals(Duration other) => millis == other.millis;
    public override bool Equals(object obj) => obj is Duration d && Equals(d);
    /// <summary>
    /// The hash is the millis value itself, which matches Equals.
    /// </summary>
    public override int GetHashCode() => millis;
    public override string ToString() => $"{nameof(Duration)}({millis}ms)";
  }

  public static class DurationExts {
    public static Duration milli(this int v) => new Duration(v);
    public static Duration millis(this int v) => new Duration(v);
    public static Duration second(this int v) => Duration.fromSeconds(v);
    public static Duration seconds(this int v) => Duration.fromSeconds(v);
    public static Duration seconds(this float v) => Duration.fromSeconds(v);
    /// <summary>
    /// Goes through seconds, so 2.minutes() is 120 s, or 120000 ms.
    /// </summary>
    public static Duration minutes(this int v) => Duration.fromSeconds(v * 60);
    public static Duration hour(this int v) => Duration.fromSeconds(v * 3600);
    public static Duration toDuration(this TimeSpan span) => new Duration(span);
  }
}
