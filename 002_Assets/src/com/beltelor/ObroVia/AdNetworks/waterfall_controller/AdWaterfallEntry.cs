/*
 * Small value types for the ad waterfall: an entry pairing a network's init with its fetch state,
 * a priority index, and a bool to HasAd conversion.
 */
namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  /// <summary>A place in the waterfall and how far its fetch has gone.</summary>
  public struct AdWaterfallEntry<A> {
    public readonly AdWaterfallInit<A> init;
    public readonly AdWaterfallState state;

    public AdWaterfallEntry(AdWaterfallInit<A> init, AdWaterfallState state) {
      this.init = init;
      this.state = state;
    }

    public AdNetwork network => init.network;
    public bool consumed => state == AdWaterfallState.Consumed;

    /// <summary>
    /// Entries are immutable; a state change makes a new entry that shares the same init.
    /// </summary>
    public AdWaterfallEntry<A> withState(AdWaterfallState state) => new AdWaterfallEntry<A>(init, state);

    public override string ToString() => $"{nameof(AdWaterfallEntry<A>)}({network}, {state})";
  }

  /// <summary>Index in the waterfall; lower comes first.</summary>
  public struct AdNetworkPriority {
    public readonly int priority;
    public AdNetworkPriority(int priority) { this.priority = priority; }
    public override string ToString() => $"{nameof(AdNetworkPriority)}({priority})";
  }

  public static class HasAdExts {
    /// <summary>
    /// true gives HasAd.HasAd and false gives HasAd.NoAd.
    /// </summary>
    public static HasAd asHasAd(this bool hasAd) => hasAd ? HasAd.HasAd : HasAd.NoAd;
  }
}
