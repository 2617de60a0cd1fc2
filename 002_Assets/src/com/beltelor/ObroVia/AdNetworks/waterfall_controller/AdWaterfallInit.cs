/*
 * Pairs an ad network with a callback that starts fetching its ad and the stream of statuses that
 * fetch reports, so a waterfall can hold every network as a uniform entry. Both static factories
 * build the same object.
 */
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  /// <summary>
  /// One network in a waterfall: how to start fetching its ad, and the statuses it reports.
  /// </summary>
  public class AdWaterfallInit<A> {
    public readonly AdNetwork network;
    public readonly System.Action startFetch;
    public readonly IObservable<IAdStatus<A>> adStatusChanged;

    public AdWaterfallInit(AdNetwork network, System.Action startFetch, IObservable<IAdStatus<A>> adStatusChanged) {
      this.network = network;
      this.startFetch = startFetch;
      this.adStatusChanged = adStatusChanged;
    }

    public override string ToString() => $"{nameof(AdWaterfallInit<A>)}({network})";
  }

  public static class AdWaterfallInit {
    /// <summary>
    /// C# infers type arguments for generic methods but not for constructors, so this lets callers
    /// build an entry without writing A.
    /// </summary>
    public static AdWaterfallInit<A> a<A>(
      AdNetwork network, System.Action startFetch, IObservable<IAdStatus<A>> adStatusChanged
    ) => new AdWaterfallInit<A>(network, startFetch, adStatusChanged);

    public static AdWaterfallInit<A> initAdWaterfall<A>(
      AdNetwork network, System.Action cacheNextAd, IObservable<IAdStatus<A>> cacheResult
    ) => a(network, cacheNextAd, cacheResult);
  }
}
