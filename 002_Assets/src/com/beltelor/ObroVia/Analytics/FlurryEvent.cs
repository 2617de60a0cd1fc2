/*
 * Generic Flurry event built from a name and a ready parameter dictionary, plus helpers for making
 * parameter dictionaries.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace com.beltelor.ObroVia.Analytics {
  public class FlurryEvent :
    IFlurryEvent, INamedAnalyticsEvent
  {
    public string eventName { get; }
    public readonly IDictionary<string, string> flurryParams;

    public FlurryEvent(string eventName, IDictionary<string, string> flurryParams) {
      this.eventName = eventName;
      this.flurryParams = flurryParams;
    }

    /// <summary>
    /// Explicit interface implementation, needed because the field shares its name with the
    /// interface method; it returns the stored dictionary itself.
    /// </summary>
    IDictionary<string, string> IFlurryEvent.flurryParams() => flurryParams;

    /// <summary>
    /// Fresh dictionary on each call, for events that add keys.
    /// </summary>
    [PublicAPI]
    public static IDictionary<string, string> createEmptyParams() => new Dictionary<string, string>();

    /// <remarks>
    /// Created for performance reasons so allocations aren't needed.
    /// </remarks>
    [PublicAPI]
    public static readonly IDictionary<string, string> emptyParamsDoNotMutate =
      new Dictionary<string, string>();
  }
}
