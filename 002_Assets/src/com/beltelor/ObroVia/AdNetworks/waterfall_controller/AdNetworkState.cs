namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  public static class AdNetworkState {
    /// <summary>
    /// Wraps a value in the Ready state.
    /// </summary>
    public static IAdNetworkState<A> ready<A>(A a) => new AdNetworkState<A>.Ready(a);
    public static bool isReady<A>(this IAdNetworkState<A> state) => state.value.isDefined;
    /// <summary>
    /// Finished with no value means the network produced no ad.
    /// </summary>
    public static bool noAd<A>(this IAdNetworkState<A> state) => state.finished && state.value.isEmpty;
    public static bool isStarted<A>(this IAdNetworkState<A> state) => state is AdNetworkState<A>.Started;
    public static bool isDelayed<A>(this IAdNetworkState<A> state) => state is AdNetworkState<A>.StartedDelayed;
    public static bool isConsuming<A>(this IAdNetworkState<A> state) => state is AdNetworkState<A>.Retrieved;
    /// <summary>
    /// Any state that is not finished still counts as fetching.
    /// </summary>
    public static bool isFetching<A>(this IAdNetworkState<A> state) => !state.finished;
  }
}
