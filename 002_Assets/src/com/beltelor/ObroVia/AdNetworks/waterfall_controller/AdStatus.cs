using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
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
}
