using com.beltelor.LORVARELLib.Extensions;
using System;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using static com.beltelor.LORVARELLib.Functional.F;

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  /// <summary>What a network reports about its ad: one of the AdStatus&lt;A&gt; cases.</summary>
  public interface IAdStatus<A> { }

  public static class AdStatus {
    public static Option<A> gotAdValue<A>(this IAdStatus<A> state) {
      // A non-GotAd status yields None rather than a cast failure.
      var asGotAd = (state as AdStatus<A>.GotAd).opt();
      return asGotAd.map(got => got.value);
    }

    public static bool isGotAd<A>(this IAdStatus<A> state) { return state is AdStatus<A>.GotAd; }
    /// <summary>
    /// Only the Failure case counts as no ad; an expired ad does not.
    /// </summary>
    public static bool isNoAd<A>(this IAdStatus<A> state) { return state is AdStatus<A>.Failure; }

    public static Option<AdStatus<A>.Failure> asFailure<A>(this IAdStatus<A> state) {
      return (state as AdStatus<A>.Failure).opt();
    }

    public static bool isAdExpired<A>(this IAdStatus<A> state) { return state is AdStatus<A>.AdExpired; }

    public static IAdStatus<A> mapGotAd<A>(this IAdStatus<A> state, Fn<A, A> f) {
      // Non-GotAd statuses are returned unchanged; only a GotAd value is transformed and
      // rewrapped.
      return state.gotAdValue().fold(state, value => AdStatus<A>.GotAd.a(f(value)));
    }
  }

  /*
   * Outcomes of an ad fetch. GotAd wraps a fetched value and is built through the a factory, Failure
   * records whether the cause was no fill, and AdExpired marks an expired ad. Failure and AdExpired
   * have private constructors, so their static instances are the only ones.
   */
  /** Describes state in which ad netwrods are (did they have ad ready?) **/
  public static class AdStatus<A> {
    public class GotAd : IAdStatus<A> {
      [PublicAPI] public readonly A value;

      [PublicAPI] public static IAdStatus<A> a(A value) => new GotAd(value);
      [PublicAPI] public static IAdStatus<A> create(A value) => a(value);

      GotAd(A value) { this.value = value; }

      public override string ToString() => $"{nameof(GotAd)}({value})";
    }

    public class Failure : IAdStatus<A> {
      [PublicAPI] public readonly bool noFill;
      [PublicAPI] public readonly AdFetchReportState reportState;

      Failure(bool noFill) {
        this.noFill = noFill;
        // A noFill of true maps to NoFill and false maps to Fail, so noFillInstance reports NoFill
        // and generalInstance reports Fail.
        reportState = noFill ? AdFetchReportState.NoFill : AdFetchReportState.Fail;
      }

      public override string ToString() => $"{nameof(Failure)}[{nameof(noFill)}={noFill}]";

      [PublicAPI] public static readonly Failure noFillInstance = new Failure(true);
      [PublicAPI] public static readonly Failure generalInstance = new Failure(false);
    }
    
    public class AdExpired : IAdStatus<A> {
      AdExpired() { }
      public override string ToString() => nameof(AdExpired);
      public static readonly IAdStatus<A> instance = new AdExpired();
    }
  }
}
