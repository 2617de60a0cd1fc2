using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using n=System.Runtime.CompilerServices;

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  /// <summary>
  /// Called with the network and the step its fetch reached.
  /// </summary>
  public delegate void AdFetchReport(AdNetwork network, AdFetchReportState state);

  /// <summary>
  /// Byte-sized; Start is 0, so reordering changes the reported numbers.
  /// </summary>
  public enum AdFetchReportState : byte {
    /// <summary>Network has been selected and we have started fetching the ad.</summary>
    Start,

    /// <summary>This network was skipped because we have fired too many fetching events
    /// for that network recently.</summary>
    Delayed,

    /// <summary>Fetch process has finished and selected network has been consumed.</summary>
    Done,

    /// <summary>We have failed for some technical reason to fetch ad from chosen network.
    /// Ad network was consumed, but we did not show any ad.</summary>
    Fail,

    /// <summary>Ad network was not able to provide an ad right now (skipped without
    /// failing).</summary>
    NoFill,

    /// <summary>Ad fetched by us has become invalid because it expired. Ad network was consumed,
    /// but we did not show any ad.</summary>
    AdExpired,

    /// <summary>
    /// Reported when a network moves between states in an order the controller does not allow.
    /// </summary>
    IllegalStateSwitch,
  }

  /// <summary>
  /// hasAd is reactive, so watchers see it flip as fetches finish.
  /// </summary>
  public interface IAdWaterfallController<A> {
    IRxVal<bool> hasAd { get; }
    
    /// <summary>
    /// Returns None when no network has an ad ready.
    /// </summary>
    Option<AdWaterfallController<A>.Ad> retrieveAd();
    
    DebugState<A> debugState();
    /// <summary>
    /// Debug view keyed by network; read-only to callers.
    /// </summary>
    IReadOnlyDictionary<AdNetwork, IAdNetworkState<A>> debugAdNetStates { get; }
  }

  public static class AdWaterfallController {
    /// <summary>
    /// Action name for a reset.
    /// </summary>
    public const string ACT_RESET = "reset";

    public interface Ad {
      AdNetwork network { get; }
      /// <summary>This should be called after ad has been shown,
      /// or if ad expired (so that it can be deallocated).</summary>
      void consumed();
    }

    /// <summary>
    /// Covariant in A, so an Ad of a derived type is usable as one of its base type.
    /// </summary>
    public interface Ad<out A> : Ad {
      A value { get; }
    }
  }

  /// <summary>
  /// Initial is 0, so a new state starts there.
  /// </summary>
  public enum AdWaterfallState : byte {
    Initial, Ongoing, Consumed
  }

  /// <summary>
  /// HasAd is 0, so the default value claims an ad is present.
  /// </summary>
  public enum HasAd : byte {
    HasAd, NoAd
  }

  /// <summary>
  /// value stays None until an ad is held; finished marks the end of the fetch.
  /// </summary>
  public interface IAdNetworkState<A> {
    Option<A> value { get; }
    bool finished { get; }
  }
}
