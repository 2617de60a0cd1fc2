/*
 * Runs a priority-ordered ad waterfall in which each entry names an ad network, and all entries
 * for the same network share one state in adNetworkStates. tryStartFetching picks the first entry
 * that is not consumed and whose network has no state or already holds an ad, then starts a fetch
 * whose promise waits in requestedFetches. onAdStatusChange completes that promise, or handles
 * unrequested ads, failures and expiries. retrieveAd hands out the best ready ad as an Ad whose
 * consumed callback clears the network so fetching can resume. When every entry is delayed, empty
 * or consumed, checkStartFetching resets the waterfall, no sooner than config.resetMinPeriod after
 * the last reset.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
    public class AdWaterfallController<A> : IAdWaterfallController<A> {
        /// <summary>
        /// A missing key means the network is clean: nothing is tracked for it, so notStartedIdx
        /// treats it as eligible for a new fetch.
        /// </summary>
        private readonly Dictionary<AdNetwork, IAdNetworkState<A>> adNetworkStates =
            new Dictionary<AdNetwork, IAdNetworkState<A>>();

        /// <summary>
        /// Index 0 is the highest priority, and a network may appear in several entries; entries
        /// are replaced through withState rather than changed in place.
        /// </summary>
        private readonly List<AdWaterfallEntry<A>> waterfall;
        /// <summary>
        /// Backs hasAd and is set only by recalculateHasAd, so it is true while any network state
        /// reports isReady.
        /// </summary>
        private readonly IRxRef<bool> _hasAd = RxRef.a(false);
        private readonly AdWaterfallControllerConfig config;
        private readonly AdFetchReport report;
        private readonly ILog log;
        private readonly ITimeContext timeContext;

        /// <summary>
        /// Time since startup at construction or at the last reset, compared with
        /// config.resetMinPeriod in checkStartFetching.
        /// </summary>
        private Duration lastReset;

        /// <summary>
        /// At most one pending promise per network, completed by the next status that network
        /// reports.
        /// </summary>
        private readonly IDictionary<AdNetwork, Promise<Option<A>>> requestedFetches =
            new Dictionary<AdNetwork, Promise<Option<A>>>();

        /**
         * Flag indicating if we've already scheduled a reset.
         * In case of many ads not retrieveAd() -ed & 
         * resetMinTimes passed at the same time
         * we might schedule many resets at once.
         * This prevents that.
         **/
        private bool resetScheduled;

        public AdWaterfallController(
            IEnumerable<AdWaterfallInit<A>> waterfall, AdWaterfallControllerConfig config,
            AdFetchReport report, ILog log, ITimeContext timeContext = null
        ) {
            // The defaulted context is also written back to the parameter, so the rest of the
            // constructor uses the non-null value.
            this.timeContext = timeContext = TimeContext.orDefault(timeContext);
            this.config = config;
            this.report = report;
            this.log = log;
            debugAdNetStates =
                ReadOnlyDictionary.asReadOnly(adNetworkStates);
            lastReset = timeContext.passedSinceStartup;
            // A network listed in several entries is subscribed only once, so each status change
            // is handled once rather than once per entry.
            var subscribedNetworks = new HashSet<AdNetwork>();
            // ToList forces the lazy Select, so all subscriptions exist before the first fetch
            // starts below.
            this.waterfall = waterfall.Select(init => {
                if (subscribedNetworks.Add(init.network)) {
                    init.adStatusChanged.subscribe(adStatus =>
                        onAdStatusChange(init.network, adStatus)
                    );
                }
                return new AdWaterfallEntry<A>(init, AdWaterfallState.Initial);
            }).ToList();
            tryStartFetching();
        }

        /// <summary>
        /// A pending fetch takes priority: the status answers it and nothing else runs. Otherwise
        /// an expiry drops a ready ad, an unrequested ad is stored as an out-of-order result, and
        /// an unrequested failure is either only reported or forces the network to NoAd.
        /// </summary>
        private void onAdStatusChange(AdNetwork network, IAdStatus<A> adStatus) {
            if (log.isDebug()) log.debug(nameof(onAdStatusChange) + $"({network}): {adStatus}");

            // Handle previous fetch request.
            foreach (var promise in requestedFetches.getAndRemove(network)) {
                // An expiry that answers a fetch is logged as illegal, yet the promise is still
                // completed from the status.
                if (adStatus.isAdExpired()) logIllegalStateSwitch(network, adStatus);
                foreach (var failure in adStatus.asFailure()) 
                    report(network, failure.reportState);
                // Completing runs the onComplete callback set up in fetch, which stores the result
                // and calls checkStartFetching.
                promise.complete(adStatus.gotAdValue());
                return;
            }
            
            if (adStatus.isAdExpired()) {
                if (!adNetworkHasAd(network))
                    logIllegalStateSwitch(network, adStatus);
                else {
                    report(network, AdFetchReportState.AdExpired);
                    adNetworkStates.Remove(network);
                    // Only Ongoing entries return to Initial, so entries already handed out stay
                    // Consumed; tryStartFetching can then fetch the network again.
                    changeWaterfallStateConditionally(network, AdWaterfallState.Ongoing, AdWaterfallState.Initial);
                    tryStartFetching();
                }
            }
            else {
                // Out of order ad arrived.
                foreach (var a in adStatus.gotAdValue()) {
                    // Start is reported first so the report sequence looks like a normal fetch;
                    // Done follows only if the network was not already ready.
                    report(network, AdFetchReportState.Start);
                    onAdFetchCompleted(network, a);
                    return;
                }
                foreach (var failure in adStatus.asFailure()) {
                    // A failure for a network with no state or already NoAd changes nothing and is
                    // only reported.
                    if (adNetworkClean(network) || adNetworkNoAd(network)) {
                        report(network, AdFetchReportState.Start); // Fake start, just so we don't get troubles with reporting.
                        report(network, failure.reportState);
                    }
                    else {
                        logIllegalStateSwitch(network, adStatus);
                        // In any other state the network is forced to NoAd and its Consumed
                        // entries are revived, so it can be fetched again.
                        setAdNetworkState(network, AdNetworkState<A>.NoAd.instance);
                        changeWaterfallStateConditionally(network, AdWaterfallState.Consumed, AdWaterfallState.Initial);
                        tryStartFetching();
                    }
                    return;
                }
                // Reached only when the status is neither an expiry, an ad nor a failure.
                if (log.isError()) log.error(new ArgumentOutOfRangeException(nameof(adStatus), adStatus.ToString(), "Unknown ad state"));
            }
        }

        private void logIllegalStateSwitch(AdNetwork network, IAdStatus<A> adStatus) {
            if (log.isError()) log.error($"Illegal state switch for {network} from [{adNetworkStates.get(network)}] to [{adStatus}]");
            report(network, AdFetchReportState.IllegalStateSwitch);
        }

        /// <summary>
        /// Every matching entry is changed, so a network listed twice may have both entries moved
        /// at once.
        /// </summary>
        private void changeWaterfallStateConditionally(AdNetwork network, AdWaterfallState requiredPreviousState, AdWaterfallState changeTo) {
            for (int i = 0; i < waterfall.Count; i++) {
                var entry = waterfall[i];
                if (entry.network == network && entry.state == requiredPreviousState) {
                    waterfall[i] = entry.withState(changeTo);
                }
            }
        }

        /// <summary>
        /// An ad from the first ready entry in waterfall order is preferred; only when none exists
        /// is any network holding a value considered.
        /// </summary>
        public Option<Ad> retrieveAd() {
            var normal = retrieveNormal();
            var retrieved = normal ? normal : retrieveOutOfOrder();
            return retrieved.map(toAd);
        }

        /// <summary>
        /// The network's state becomes Retrieved, so it no longer counts as ready for hasAd. The
        /// returned Ad's callback later drops that state if it is still consuming, which makes the
        /// network clean and fetchable again.
        /// </summary>
        private Ad toAd(System.Tpl<AdNetwork, A> t) =>
            t.ua((network, value) => {
                if (log.isDebug()) log.debug($"retrieveAd({network}): {value}");
                setAdNetworkState(network, AdNetworkState<A>.Retrieved.instance);
                checkStartFetching();
                // consumed is captured per Ad, so a second consumed() call only logs an error,
                // while checkStartFetching still runs on every call.
                var consumed = false;
                return new Ad(network, value, () => {
                    if (consumed) log.error($"Trying to consume {network} when it already was consumed");
                    else {
                        if (log.isDebug()) log.debug($"Consumed {network}");
                        consumed = true;
                        var state = adNetworkStates.get(network);
                        // The state is removed only while it is still consuming; if the network
                        // has already moved to another state, it is left alone.
                        if (state.map(st => st.isConsuming()).getOrElse(false)) {
                            adNetworkStates.Remove(network);
                        }
                    }
                    checkStartFetching();
                });
            });

        /// <summary>
        /// Equality uses only network and value, not the callback, so two Ads from separate
        /// retrievals with the same network and an equal value compare equal.
        /// </summary>
        public class Ad : AdWaterfallController.Ad<A>, AdWaterfallController.Ad, IEquatable<Ad> {
            private readonly Action onConsumed;
            public AdNetwork network { get; }
            public A value { get; }

            public Ad(AdNetwork network, A value, Action onConsumed) {
                this.network = network;
                this.value = value;
                this.onConsumed = onConsumed;
            }

            public override string ToString() => $"{nameof(Ad)}({network}, {value})";
            public void consumed() => onConsumed();

            #region Equality

            public bool Equals(Ad other) {
                if (ReferenceEquals(other, null)) return false;
                if (ReferenceEquals(this, other)) return true;
                return network == other.network && EqualityComparer<A>.Default.Equals(value, other.value);
            }

            public override bool Equals(object obj) {
                if (obj == null) return false;
                if (ReferenceEquals(this, obj)) return true;
                if (obj.GetType() != GetType()) return false;
                return Equals((Ad) obj);
            }

            public override int GetHashCode() {
                unchecked {
                    // The network enum is cast to ushort and multiplied by 397. For example, a
                    // network with underlying value 2 gives 794, XOR the value's hash; unchecked
                    // lets any overflow wrap instead of throwing.
                    return (((ushort) network * 397) ^ EqualityComparer<A>.Default.GetHashCode(value));
                }
            }

            public static bool operator ==(Ad left, Ad right) {
                return Equals(left, right);
            }

            public static bool operator !=(Ad left, Ad right) {
                return !Equals(left, right);
            }

            #endregion
        }

        /// <summary>
        /// The chosen entry is marked Consumed so it is neither picked nor refetched again; its
        /// network stays ready until toAd sets Retrieved.
        /// </summary>
        private Option<System.Tpl<AdNetwork, A>> retrieveNormal() {
            return readyIdxAndValue.map(
                t => t.ua(
                    (idx, a) => {
                        if (log.isDebug()) log.debug($"{nameof(retrieveNormal)}({nameof(idx)}={idx}): {a}");
                        var entry = waterfall[idx];
                        waterfall[idx] = entry.withState(AdWaterfallState.Consumed);
                        return F.t(entry.network, a);
                    }
                )
            );
        }

        /// <summary>
        /// Every network state holding a value is a candidate, even when all of that network's
        /// entries are consumed. Its priority is the index of its first entry, and the smallest
        /// wins. For example, values for networks first listed at 3 and 1 give the one at 1. A
        /// network without an entry is skipped because indexWhere finds nothing.
        /// </summary>
        private Option<System.Tpl<AdNetwork, A>> retrieveOutOfOrder() {
            // Last priority value is the last resort.
            var outOfOrderV = adNetworkStates.collect(kv => kv.Value.value.flatMap(a =>
                waterfall.indexWhere(e => e.network == kv.Key).map(priority => F.t(a, kv.Key, new AdNetworkPriority(priority)))
            )).minBy(Comparable.integer, a => a._3.priority);
            if (log.isDebug()) log.debug($"{nameof(retrieveOutOfOrder)}: {outOfOrderV}");
            return
                outOfOrderV.map(t => F.t(t._2, t._1));
        }

        private void recalculateHasAd() {
            _hasAd.value =
                adNetworkStates.Values.Any(s => s.isReady());
        }

        /// <summary>
        /// Entries whose network is fetching or consuming are left untouched. The rest go back to
        /// Initial, and their network state is dropped unless it holds a ready ad, so Delayed and
        /// NoAd networks become clean and fetchable again.
        /// </summary>
        private void reset() {
            for (int i = 0; i < waterfall.Count; i++) {
                var entry = waterfall[i];
                var state = adNetworkStates.get(entry.network);
                var isIdle = !state.exists(a => a.isFetching() || a.isConsuming());
                if (isIdle) {
                    waterfall[i] = entry.withState(AdWaterfallState.Initial);
                    state = adNetworkStates.get(entry.network);
                    var isReady = state.exists(a => a.isReady());
                    if (!isReady) adNetworkStates.Remove(entry.network);
                }
            }
            // lastReset moves forward even when no entry changed, which restarts the minimum
            // period.
            lastReset = timeContext.passedSinceStartup;
            recalculateHasAd();
        }

        /// <summary>
        /// Nothing happens while a fetch is in progress or an ad awaits consumption.
        /// tryStartFetching runs afterwards whether or not a reset happened.
        /// </summary>
        private void checkStartFetching() {
            if (hasUndelayedAdsFetching || waitingForConsume) return;

            if (shouldReset) {
                var passed = timeContext.passedSinceStartup - lastReset;
                var minPeriod = config.resetMinPeriod;
                // For example, with resetMinPeriod at 30 s and 10 s passed, a callback is
                // scheduled 20 s ahead; resetScheduled stops a second timer, and the flag clears
                // before the callback checks again.
                if (passed >= minPeriod) {
                    reset();
                }
                else if (!resetScheduled) {
                    resetScheduled = true;
                    timeContext.after(minPeriod - passed, () => {
                        resetScheduled = false;
                        checkStartFetching();
                    }, nameof(reset));
                }
            }
            tryStartFetching();
        }

        /// <summary>
        /// The Option property is read once, so each call handles at most the first eligible entry.
        /// If that network already holds a ready ad, the entry only becomes Ongoing; otherwise the
        /// network becomes Started and its fetch begins.
        /// </summary>
        private void tryStartFetching() {
            if (log.isDebug()) log.debug(nameof(tryStartFetching) + " invoked");
            foreach (var notStartedIdx in this.notStartedIdx) {
                var entry = waterfall[notStartedIdx];
                if (log.isDebug()) log.debug(nameof(tryStartFetching) + $"({nameof(notStartedIdx)}={notStartedIdx}): {entry}");
                waterfall[notStartedIdx] = entry.withState(AdWaterfallState.Ongoing);
                if (adNetworkHasAd(entry.network)) {
                    recalculateHasAd();
                    continue;
                }
                setAdNetworkState(entry.network, AdNetworkState<A>.Started.instance);
                if (log.isDebug())
                    log.debug($"{nameof(tryStartFetching)} starting fetching {nameof(entry)}={waterfall[notStartedIdx]}," +
                              $" state={adNetworkStates[entry.network]}");
                fetch(notStartedIdx, entry.network, entry.init, () => entry.state.ToString());
            }
        }

        /// <summary>
        /// The promise is stored before startFetch, so a status that arrives while startFetch runs
        /// can still complete it.
        /// </summary>
        private void fetch(int idx, AdNetwork network, AdWaterfallInit<A> init, Fn<string> stateStr) {
            if (requestedFetches.ContainsKey(network)) {
                // Only logged; the new promise then takes the place of the old one in the map.
                log.error($"Trying to fetch [{network}] when previous fetch of same network was not completed");
            }
            var future = Future<Option<A>>.async(out var p);
            requestedFetches[network] = p;

            init.startFetch();
            report(network, AdFetchReportState.Start);
            future.onComplete(result => {
                if (log.isDebug()) log.debug(
                    $"{nameof(tryStartFetching)} fetchF callback for ({nameof(notStartedIdx)}={idx})," +
                    $" {network}, {stateStr()}), {nameof(result)}={result}");
                onAdFetchCompleted(network, result);
                checkStartFetching();
            });
            // A timeout marks the network StartedDelayed, which requires it to have been Started.
            // The future itself stays open, so a late status can still complete it through
            // onComplete.
            future.timeout(config.adFetchTimeout, timeContext)
                .onFailure(duration => {
                    if (log.isDebug()) log.debug($"{nameof(tryStartFetching)} fetchF callback timeout {duration} for" +
                                              $" ({nameof(notStartedIdx)}={idx}), {network}, {stateStr()})");
                    setAdNetworkDelayedState(network);
                    checkStartFetching();
                });
        }

        /// <summary>
        /// An empty result sets NoAd, while a value takes the typed overload below.
        /// </summary>
        private void onAdFetchCompleted(AdNetwork network, Option<A> result) {
            if (log.isDebug()) log.debug($"{nameof(onAdFetchCompleted)} for {network}: {nameof(result)}[{result}]");
            foreach (var adValue in result) {
                onAdFetchCompleted(network, adValue);
                return;
            }
            setAdNetworkState(network, AdNetworkState<A>.NoAd.instance);
        }

        /// <summary>
        /// A network that already holds a ready value keeps it, and the second ad is dropped
        /// without a Done report.
        /// </summary>
        private void onAdFetchCompleted(AdNetwork network, A result) {
            if (log.isDebug()) log.debug($"{nameof(onAdFetchCompleted)} for {network}: {nameof(result)}[{result}]");
            // Protect against out of order responses.
            if (getReady(network).isEmpty) {
                report(network, AdFetchReportState.Done);
                setAdNetworkState(network, AdNetworkState.ready(result));
            }
        }

        private void setAdNetworkDelayedState(AdNetwork network) {
            report(network, AdFetchReportState.Delayed);
            setAdNetworkState(network, AdNetworkState<A>.StartedDelayed.instance);
        }

        /// <summary>
        /// The checks only log: Delayed must follow Started, consuming must follow Ready, and Ready
        /// must not follow Ready. The new state is stored either way, and hasAd is recalculated.
        /// </summary>
        private void setAdNetworkState(AdNetwork network, IAdNetworkState<A> state) {
            if (log.isDebug()) log.debug(
                $"{nameof(setAdNetworkState)}, setting {network} state from {adNetworkStates.get(network)} " +
                $"to {state}");
            var from = adNetworkStates.get(network);
            // Error checks for trivial state transfer errors.
            if (state.isDelayed()) {
                if (!from.exists(s => s.isStarted())) illegalStateChange(network, from, state);
            }
            else if (state.isConsuming()) {
                if (!from.exists(s => s.isReady())) illegalStateChange(network, from, state);
            }
            else if (state.isReady()) {
                if (from.exists(s => s.isReady())) illegalStateChange(network, from, state);
            }
            adNetworkStates[network] = state;
            recalculateHasAd();
        }

        private void illegalStateChange(AdNetwork network, Option<IAdNetworkState<A>> from, IAdNetworkState<A> to) {
            log.error($"illegal state change: {network} from [{from}] to [{to}]");
        }

        public IReadOnlyDictionary<AdNetwork, IAdNetworkState<A>> debugAdNetStates { get; }

        /// <summary>
        /// First entry not marked consumed whose network is clean or already holds a ready ad.
        /// </summary>
        private Option<int> notStartedIdx =>
            waterfall.indexWhere(entry => !entry.consumed &&
                                          (adNetworkClean(entry.network) ||
                                           adNetworkHasAd(entry.network)));

        private Option<int> readyIdx => waterfall.indexWhere(entry => !entry.consumed &&
                                                                   adNetworkStates.get(entry.network).exists(a =>
                                                                       a.isReady()));

        /// <summary>
        /// The value is read from the network that readyIdx just found ready.
        /// </summary>
        private Option<System.Tpl<int, A>> readyIdxAndValue =>
            readyIdx.map(idx =>
                F.t(idx, adNetworkStates[waterfall[idx].network].value.get)
            );

        private Option<A> getReady(AdNetwork network) {
            var state = adNetworkStates.get(network);
            return state.flatMap(s => s.value);
        }

        /// <summary>
        /// A reset is due only when every entry's network is Delayed or NoAd. A Consumed entry
        /// counts while its network is consuming or once its ad was consumed, which leaves the
        /// network without a state. An empty waterfall makes All return true.
        /// </summary>
        private bool shouldReset =>
            waterfall.All(e => {
                var state = adNetworkStates.get(e.network);
                return e.state == AdWaterfallState.Consumed
                    ? state.isEmpty || state.exists(a => a.isConsuming())
                    : state.exists(a => a.isDelayed() || a.noAd());
            });

        /// <summary>
        /// Any network whose state reports isStarted blocks checkStartFetching.
        /// </summary>
        private bool hasUndelayedAdsFetching =>
            adNetworkStates.Any(kv => kv.Value.isStarted());

        /// <summary>
        /// A handed-out ad that has not been consumed yet also blocks new fetching and resets.
        /// </summary>
        private bool waitingForConsume =>
            adNetworkStates.Any(kv => kv.Value.isConsuming());

        private bool adNetworkClean(AdNetwork network) {
            return !adNetworkStates.ContainsKey(network);
        }

        private bool adNetworkHasAd(AdNetwork network) {
            var state = adNetworkStates.get(network);
            return state.exists(s => s.isReady());
        }

        private bool adNetworkNoAd(AdNetwork network) {
            var state = adNetworkStates.get(network);
            return state.exists(s => s.noAd());
        }

        /// <summary>
        /// For each entry this reports the network, either its waterfall state or its network state
        /// depending on whether it is Ongoing, and whether the network holds a ready value.
        /// </summary>
        public DebugState<A> debugState() => new DebugState<A>(
            hasAd.value,
            waterfall.Select(state => F.t(
                state.network,
                Either.opt<AdWaterfallState, IAdNetworkState<A>>(
                    state.state == AdWaterfallState.Ongoing,
                    state.state,
                    () => adNetworkStates.a(state.network)
                ),
                getReady(state.network).isDefined.asHasAd()
              )
            ).ToImmutableList()
        );

        public IRxVal<bool> hasAd => _hasAd;
    }

  /// <summary>
  /// Receives each reported step of a network's fetch lifecycle.
  /// </summary>
  public delegate void AdFetchReport(AdNetwork network, AdFetchReportState state);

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
    /// Reported when a network's status contradicts the state tracked for it.
    /// </summary>
    IllegalStateSwitch,
  }

  public interface IAdWaterfallController<A> {
    IRxVal<bool> hasAd { get; }
    
    Option<AdWaterfallController<A>.Ad> retrieveAd();
    
    DebugState<A> debugState();
    IReadOnlyDictionary<AdNetwork, IAdNetworkState<A>> debugAdNetStates { get; }
  }

  public static class AdWaterfallController {
    /// <summary>
    /// Matches nameof(reset), the name given to the scheduled reset callback.
    /// </summary>
    public const string ACT_RESET = "reset";

    public interface Ad {
      AdNetwork network { get; }
      /// <summary>This should be called after ad has been shown,
      /// or if ad expired (so that it can be deallocated).</summary>
      void consumed();
    }

    public interface Ad<out A> : Ad {
      A value { get; }
    }
  }

  /// <summary>
  /// Initial becomes Ongoing in tryStartFetching, and Consumed comes from retrieveNormal. Reset,
  /// expiry and unrequested failures can move entries back to Initial.
  /// </summary>
  public enum AdWaterfallState : byte {
    Initial, Ongoing, Consumed
  }

  /// <summary>
  /// Produced from a Boolean through asHasAd for debugState.
  /// </summary>
  public enum HasAd : byte {
    HasAd, NoAd
  }

  public interface IAdNetworkState<A> {
    Option<A> value { get; }
    bool finished { get; }
  }
}
