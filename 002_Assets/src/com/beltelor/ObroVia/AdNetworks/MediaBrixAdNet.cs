/*
 * Connects an Android ad SDK to the ad network provider framework for interstitial and rewarded
 * ads. The factory starts the Java SDK once and wraps the resulting future in MediabrixSyncAPI, so
 * load and show calls made before startup finishes are queued until it completes. A single
 * MediabrixEventListener receives the Java callbacks by method name and raises C# events carrying
 * a zone string. Each ad type filters those events by its own zone ID and turns ready or
 * unavailable into CacheResult pushes. The rewarded path also holds a pending promise that
 * completes true on reward confirmation or false on close.
 */
using JetBrains.Annotations;
using System;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Ads;
using com.beltelor.LORVARELLib.Android.Bindings;
using com.beltelor.LORVARELLib.Android.Bindings.android.app;
using com.beltelor.LORVARELLib.Android.Bindings.android.content;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
    public class MediaBrixAdNet : AdNetworkProviderHelpers {
        public const AdNetwork NETWORK = AdNetwork.MediaBrix;

        /// <summary>
        /// Adds two debug console commands, e.g. name "rewarded" gives "load rewarded" and "show
        /// rewarded". They go through api, so on MediabrixSyncAPI they are queued if the SDK is not
        /// ready yet.
        /// </summary>
        static void registerDConsole(DConsoleRegistrar r, string name, IMediabrixAPI api, string zone) {
            r.register($"load {name}", () => api.load(zone));
            r.register($"show {name}", () => api.show(zone));
        }

        /// <summary>
        /// One listener serves both ad types, so each handler compares the event's zone with its
        /// own and ignores the rest. Handlers are never removed, so every call adds another pair
        /// for as long as the listener lives.
        /// </summary>
        static void registerAdFetchListener(
            MediabrixAdEventListener listener, string zone,
            com.beltelor.LORVARELLib.Reactive.IObserver<CacheResult> cacheResult
        ) {
            listener.adReady += target => {
                if (zone != target) return;
                cacheResult.push(CacheResult.Success);
            };
            listener.adUnavailable += target => {
                if (zone != target) return;
                cacheResult.push(CacheResult.Failure);
            };
        }

        /// <summary>
        /// The factory is limited to Android. Its lambdas are, in order: init, then a null slot,
        /// then the interstitial builder, then the rewarded builder, then a final null slot.
        /// </summary>
        public static readonly AdNetworkProvider.IFactory factory =
            new AdNetworkProvider.Factory<FactoryData>(
                AdNetwork.MediaBrix, new[] { RuntimePlatform.Android },
                initData => {
                    MediaBrixCfg cfg = initData.cfg.mediabrix;

                    // This single listener is shared by initialization, logging, the interstitial
                    // zone and the rewarded zone.
                    var listener = new MediabrixEventListener();
                    // logging for our own iteration purposes in the app
                    if (ObroVia.adNetworkLogging.value) {
                        listener.apiInitialized += loggerAct<string>(AdNetwork.MediaBrix, "apiInitialized");
                        listener.adClicked += loggerAct<string>(AdNetwork.MediaBrix, "adClicked");
                        listener.adClosed += loggerAct<string>(AdNetwork.MediaBrix, "adClosed");
                        listener.adReady += loggerAct<string>(AdNetwork.MediaBrix, "adReady");
                        listener.adRewardConfirmation += loggerAct<string>(AdNetwork.MediaBrix, "adRewardConfirmation");
                        listener.adShown += loggerAct<string>(AdNetwork.MediaBrix, "adShown");
                        listener.adUnavailable += loggerAct<string>(AdNetwork.MediaBrix, "adUnavailable");
                    }

                    // initialize returns a future that completes only after the SDK reports it has
                    // started, and the wrapper lets callers use api right away.
                    var api = new MediabrixSyncAPI(
                        MediabrixAPI.initialize(
                            ObroVia.adNetworkTestMode.value,
                            cfg.appId,
                            Log.isDebug,
                            listener
                        )
                    );
                    // This runs on every console show, so the registrar is asked for its commands
                    // each time the console opens, not only once.
                    DConsole.instance.onShow += console => {
                        var registrar = console.registrarFor(AdNetwork.MediaBrix.ToString());
                        registerDConsole(registrar, "interstitial", api, cfg.interstitialId);
                        registerDConsole(registrar, "rewarded", api, cfg.rewardedId);
                    };
                    return createData(new FactoryData(cfg, api, listener));
                },
                null,
                data => {
                    // The interstitial zone ready and unavailable events feed cacheResult, which
                    // interstitialFns receives together with load and show.
                    string zone = data.cfg.interstitialId;
                    var listener = data.listener;
                    var cacheResult = new Subject<CacheResult>();
                    registerAdFetchListener(listener, zone, cacheResult);
                    return interstitialFns(
                        AdNetwork.MediaBrix,
                        () => data.api.load(zone),
                        () => data.api.show(zone),
                        cacheResult
                    );
                },
                data => {
                    string zone = data.cfg.rewardedId;
                    var listener = data.listener;
                    var cacheResult = new Subject<CacheResult>();
                    registerAdFetchListener(listener, zone, cacheResult);

                    // This holds the promise of the rewarded show currently waiting for an
                    // outcome, or None when nothing is pending.
                    Option<Promise<bool>> showFnPromise = Option<Promise<bool>>.None;

                    // mediabrix calls this before adClosed
                    listener.adRewardConfirmation += target => {
                        if (zone != target) return;
                        // The foreach on Option runs at most once. Resetting to None after
                        // completing means the close that follows a confirmation finds nothing and
                        // cannot turn the result into false.
                        foreach (var promise in showFnPromise) {
                            promise.tryComplete(true);
                            showFnPromise = Option<Promise<bool>>.None;
                        }
                    };
                    // A close with no earlier confirmation completes the pending show with false,
                    // meaning no reward.
                    listener.adClosed += target => {
                        if (zone != target) return;
                        foreach (var promise in showFnPromise) {
                            promise.tryComplete(false);
                            showFnPromise = Option<Promise<bool>>.None;
                        }
                    };

                    // The promise is stored before show is called so that callbacks arriving
                    // during or after the show can find it.
                    Fn<Future<bool>> showFn = () => Future<bool>.async(promise => {
                        showFnPromise = promise.some();
                        data.api.show(zone);
                    });

                    return incentivizedFns(
                        AdNetwork.MediaBrix,
                        () => data.api.load(zone),
                        showFn,
                        cacheResult
                    );
                },
                null
            );

        /// <summary>
        /// Bundles what the ad type builders need: the config for zone IDs, the api for load and
        /// show, and the listener for the events.
        /// </summary>
        private struct FactoryData {
            public readonly MediaBrixCfg cfg;
            public readonly IMediabrixAPI api;
            // We need to keep a strong reference to the listener, otherwise it will get unrooted.
            // See: http://stackoverflow.com/questions/17562236/keep-calling-event-even-after-leaving-activity
            public readonly MediabrixAdEventListener listener;

            public FactoryData(
                MediaBrixCfg cfg, IMediabrixAPI api,
                MediabrixAdEventListener listener
            ) {
                this.cfg = cfg;
                this.api = api;
                this.listener = listener;
            }
        }
    }

    /// <summary>
    /// The base is given the Java interface name. Java invokes these private methods by name, which
    /// is why they carry UsedImplicitly. invoke receives a getter lambda so the event's subscribers
    /// are read at call time.
    /// </summary>
    public class MediabrixEventListener : BaseAdListener, MediabrixAdEventListener {
        public MediabrixEventListener() : base("com.mediabrix.android.api.IAdEventsListener") { }
        public event Act<string> apiInitialized;
        public event Act<string> adRewardConfirmation;
        public event Act<string> adClosed;
        public event Act<string> adReady;
        public event Act<string> adUnavailable;
        public event Act<string> adShown;
        public event Act<string> adClicked;

        /// <summary>
        /// The SDK's start callback maps to apiInitialized. MediabrixAPI.initialize waits on that
        /// event to complete its future.
        /// </summary>
        [UsedImplicitly]
        void onStarted(string status) => invoke(() => apiInitialized, status);

        [UsedImplicitly]
        void onAdRewardConfirmation(string target) => invoke(() => adRewardConfirmation, target);

        [UsedImplicitly]
        void onAdClosed(string target) => invoke(() => adClosed, target);

        [UsedImplicitly]
        void onAdReady(string target) => invoke(() => adReady, target);

        [UsedImplicitly]
        void onAdUnavailable(string target) => invoke(() => adUnavailable, target);

        [UsedImplicitly]
        void onAdShown(string target) => invoke(() => adShown, target);

        [UsedImplicitly]
        void onAdClicked(string target) => invoke(() => adClicked, target);
    }

    /// <summary>
    /// This wrapper forwards a call at once if the SDK future already has a value. Otherwise it
    /// registers the call to run when the future completes.
    /// </summary>
    public class MediabrixSyncAPI : IMediabrixAPI {
        public readonly Future<MediabrixAPI> apiFuture;

        public MediabrixSyncAPI(Future<MediabrixAPI> apiFuture) { this.apiFuture = apiFuture; }

        /// <summary>
        /// apiFuture.value is an Option, so the loop body runs only when initialization is done,
        /// and return skips the scheduling below.
        /// </summary>
        public void load(string zone) {
            foreach (var api in apiFuture.value) {
                api.load(zone);
                return;
            }
            if (Log.isDebug)
                Log.rdebug($"Scheduling load for {nameof(MediabrixSyncAPI)} {zone}");
            // Each call made before startup registers its own completion callback, so several
            // early loads each run once the SDK is ready.
            apiFuture.onComplete(api => {
                if (Log.isDebug)
                    Log.rdebug($"Executing scheduled load for {nameof(MediabrixSyncAPI)} {zone}");
                api.load(zone);
            });
        }

        /// <summary>
        /// This mirrors load: it runs show immediately when the SDK is ready, or defers it until
        /// the future completes.
        /// </summary>
        public void show(string target) {
            foreach (var api in apiFuture.value) {
                api.show(target);
                return;
            }
            if (Log.isDebug)
                Log.rdebug($"Scheduling show for {nameof(MediabrixSyncAPI)} {target}");
            apiFuture.onComplete(api => {
                if (Log.isDebug)
                    Log.rdebug($"Executing scheduled show for {nameof(MediabrixSyncAPI)} {target}");
                api.show(target);
            });
        }
    }

    /// <summary>
    /// A thin binding over the Java SDK singleton. Each method is a direct java.Call with the
    /// matching Java method name.
    /// </summary>
    public class MediabrixAPI : Binding, IMediabrixAPI {
        private const string
            TEST_BASE_URL = "https://test-mobile.mediabrix.com/v2/manifest/",
            PROD_BASE_URL = "https://mobile.mediabrix.com/v2/manifest/";

        MediabrixAPI(AndroidJavaObject java) : base(java) { }

        /// <summary>
        /// The call passes the current activity, the zone and a null third argument.
        /// </summary>
        public void load(string zone) =>
            java.Call(
                "load",
                AndroidActivity.current.java, zone,
                null
            );

        public void show(string target) =>
            java.Call(
                "show",
                AndroidActivity.current.java, target
            );

        /// <summary>
        /// These private lifecycle forwards are used only by initialize, which wires them to app
        /// pause, resume and quit.
        /// </summary>
        void onPause(Context ctx) => java.Call("onPause", ctx.java);
        void onResume(Context ctx) => java.Call("onResume", ctx.java);

        void onDestroy(Context ctx) => java.Call("onDestroy", ctx.java);

        void initialize(Context ctx, string baseUrl, string appId, MediabrixEventListener listener) =>
            java.Call(
                "initialize",
                ctx.java, baseUrl, appId,
                listener
            );

        /// <summary>
        /// Sets the SDK debug flag, takes the Java singleton instance, and hooks app lifecycle
        /// events. It then returns a future that completes with the wrapper once apiInitialized
        /// fires.
        /// </summary>
        public static Future<MediabrixAPI> initialize(
            bool testMode, string appId, bool loggingEnabled, MediabrixEventListener listener
        ) {
            using (var jc = new AndroidJavaClass("com.mediabrix.android.api.MediabrixAPI")) {
                jc.CallStatic("setDebug", loggingEnabled);
                var api = new MediabrixAPI(jc.csjo("getInstance"));
                var activity = AndroidActivity.current;
                // A pause value of true forwards onPause and false forwards onResume, each run on
                // the Android UI thread through runOnUI.
                ASync.onAppPause.subscribe(
                    paused => AndroidActivity.runOnUI(
                        () => {
                            if (paused) api.onPause(activity);
                            else api.onResume(activity);
                        }
                    )
                );
                ASync.onAppQuit.subscribe(
                    _ => AndroidActivity.runOnUI(() => api.onDestroy(activity))
                );
              
                return Future<MediabrixAPI>.async(promise => {
                        // action is declared null first so that the lambda can refer to itself and
                        // unsubscribe. This makes the handler fire only once, and the promise is
                        // completed on the main thread.
                        Act<string> action = null;
                        action = msg => {
                            if (Log.isDebug)
                                Log.rdebug($"{nameof(MediabrixAPI)} initialized: {msg}");
                            listener.apiInitialized -= action;
                            ASync.OnMainThread(() => promise.complete(api));
                        };
                        listener.apiInitialized += action;
                        // The handler is attached before initialize is started so an early start
                        // callback is not missed. onResume is forwarded before initialize.
                        AndroidActivity.runOnUI(() => {
                            api.onResume(activity);
                            api.initialize(
                                activity,
                                testMode ? TEST_BASE_URL : PROD_BASE_URL,
                                appId, listener
                            );
                        });
                    }
                );
            }
        }
    }
}
