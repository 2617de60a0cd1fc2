/*
 * Builds Firebase events only after checking them. Callers make values with param or firebaseParam
 * (strings are cut to 100 characters unless DoNotTrim is passed) and collect them in a dictionary.
 * Then a returns either every rule that is broken or an event that holds an immutable copy of the
 * parameters.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text.RegularExpressions;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics {
  /// <summary>
  /// A Firebase Analytics event: a name of 1-40 letters, digits and underscores starting with a
  /// letter, and at most 25 parameters named the same way; string values are at most 100 long.
  /// </summary>
  public class FirebaseEvent {
    /// <summary>
    /// DontTrim is another name for DoNotTrim and has the same value.
    /// </summary>
    public enum Trim : byte { KeepLeftSide, DoNotTrim, DontTrim = DoNotTrim }

    public const int MAX_NAME_LENGTH = 40, MAX_PARAMS = 25, MAX_STRING_VALUE_LENGTH = 100;
    /// <summary>
    /// One letter, then at most 39 letters, digits or underscores, for a total of 40, which is
    /// MAX_NAME_LENGTH. For example, "level_up" matches, while "1st" and "" do not.
    /// </summary>
    static readonly Regex validName = new Regex("^[a-zA-Z][a-zA-Z0-9_]{0,39}$");

    public readonly string name;
    /// <summary>
    /// An immutable copy, so later changes to the caller's dictionary do not reach the event.
    /// </summary>
    public readonly ImmutableDictionary<string, OneOf<string, long, double>> parameters;

    FirebaseEvent(string name, ImmutableDictionary<string, OneOf<string, long, double>> parameters) {
      this.name = name;
      this.parameters = parameters;
    }

    /// <remarks>Shared so that events without parameters need no allocation.</remarks>
    public static readonly IDictionary<string, OneOf<string, long, double>> emptyParamsDoNotMutate =
      new Dictionary<string, OneOf<string, long, double>>();

    /// <summary>
    /// Returns a new dictionary to fill, unlike the shared empty one above.
    /// </summary>
    public static IDictionary<string, OneOf<string, long, double>> createEmptyParams() =>
      new Dictionary<string, OneOf<string, long, double>>();

    /// <summary>
    /// With KeepLeftSide, a 130-character string keeps its first 100 characters. DoNotTrim passes
    /// it through whole, and a then reports it as too long.
    /// </summary>
    public static OneOf<string, long, double> param(string value, Trim trim = Trim.KeepLeftSide) =>
      new OneOf<string, long, double>(
        trim == Trim.KeepLeftSide && value.Length > MAX_STRING_VALUE_LENGTH
          ? value.Substring(0, MAX_STRING_VALUE_LENGTH) : value
      );
    public static OneOf<string, long, double> param(long value) => new OneOf<string, long, double>(value);
    public static OneOf<string, long, double> param(double value) => new OneOf<string, long, double>(value);

    /// <summary>The event, or every rule that the name and parameters break.</summary>
    public static Either<ImmutableList<string>, FirebaseEvent> a(
      string name, IDictionary<string, OneOf<string, long, double>> parameters
    ) {
      // Collects every error instead of stopping at the first one, so the caller sees all of them
      // together.
      var errors = ImmutableList.CreateBuilder<string>();
      if (!validName.IsMatch(name)) errors.Add($"invalid event name '{name}'");
      // The count check is separate from the checks on each key: 26 parameters with two bad names
      // give three errors.
      if (parameters.Count > MAX_PARAMS) errors.Add($"{parameters.Count} parameters, max {MAX_PARAMS}");
      foreach (var kv in parameters) {
        if (!validName.IsMatch(kv.Key)) errors.Add($"invalid parameter name '{kv.Key}'");
        // fold is used here only for its side effect; long and double values have no limits to
        // check.
        kv.Value.fold(
          s => {
            if (s.Length > MAX_STRING_VALUE_LENGTH) errors.Add($"parameter '{kv.Key}' longer than {MAX_STRING_VALUE_LENGTH}");
            return F.unit;
          },
          l => F.unit, d => F.unit
        );
      }
      // The event goes on the Right side when no error was found, and the error list goes on the
      // Left side otherwise.
      return errors.Count == 0
        ? new Either<ImmutableList<string>, FirebaseEvent>(new FirebaseEvent(name, parameters.ToImmutableDictionary()))
        : new Either<ImmutableList<string>, FirebaseEvent>(errors.ToImmutable());
    }

    /// <summary>
    /// For example, FirebaseEvent[level_up: level=3].
    /// </summary>
    public override string ToString() =>
      $"{nameof(FirebaseEvent)}[{name}: {string.Join(", ", parameters.Select(kv => $"{kv.Key}={kv.Value}"))}]";
  }

  public static class FirebaseEventExts {
    /// <summary>
    /// An extension shorthand for FirebaseEvent.param with the same trim rule.
    /// </summary>
    public static OneOf<string, long, double> firebaseParam(this string value, FirebaseEvent.Trim trim = FirebaseEvent.Trim.KeepLeftSide) =>
      FirebaseEvent.param(value, trim);
    public static OneOf<string, long, double> firebaseParam(this long value) => FirebaseEvent.param(value);
  }
}
