/*
 * Holds, for display, whether the waterfall has an ad overall, plus one tuple per network: either
 * a waterfall-level state or that network's own state, and a HasAd value. ToString joins the
 * entries with commas.
 */
using System;
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  /// <summary>What a waterfall holds, entry by entry, for the debug console.</summary>
  public class DebugState<A> {
    public readonly bool hasAd;
    public readonly ImmutableList<Tpl<AdNetwork, Either<AdWaterfallState, IAdNetworkState<A>>, HasAd>> entries;

    public DebugState(bool hasAd, ImmutableList<Tpl<AdNetwork, Either<AdWaterfallState, IAdNetworkState<A>>, HasAd>> entries) {
      this.hasAd = hasAd;
      this.entries = entries;
    }

    public override string ToString() => $"{nameof(DebugState<A>)}[{nameof(hasAd)}: {hasAd}, {string.Join(", ", entries)}]";
  }
}
