/*
 * Sends one analytics event to GA, Firebase and Flurry, each only if the event implements that
 * backend's interface. The GA, Firebase and Flurry submits run synchronously, and their outcomes
 * go into a CyteRoReport that is used just for debug logging. Crunchy is sent as an asynchronous
 * GET whose result is handled back on the main thread.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Net.Http;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Net;
using com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android;
using UnityEngine;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// Hands each event to every backend that it renders itself for: GA and Firebase only when its
  /// name is in their whitelist (no whitelist set lets everything through), Flurry always, Crunchy
  /// when the build names a Crunchy URL.
  /// </summary>
  public class CyteRoImpl : CyteRo {
    /// <summary>
    /// One HttpClient is shared by all instances, so repeated Crunchy reports reuse connections.
    /// </summary>
    static readonly HttpClient http = new HttpClient();

    readonly IGAClient ga;
    readonly Option<FirebaseAnalytics> firebase;
    readonly Option<IFlurryAgent> flurry;
    readonly Option<Url> crunchyUrl;
    readonly CyteRoSettings settings;
    readonly ILog log;

    public CyteRoImpl(
      IGAClient ga, Option<FirebaseAnalytics> firebase, Option<IFlurryAgent> flurry,
      Option<Url> crunchyUrl, CyteRoSettings settings, ILog log
    ) {
      this.ga = ga;
      this.firebase = firebase;
      this.flurry = flurry;
      this.crunchyUrl = crunchyUrl;
      this.settings = settings;
      this.log = log;
    }

    /// <summary>Firebase and Flurry as the build's parts say; GA with the install referrer.</summary>
    public static CyteRo create(IGAClient gaClient, IFlurryAgent flurryAgent, ILog log) => new CyteRoImpl(
      new CyteRoGAClient(gaClient),
      (Parts.firebase && Application.platform == RuntimePlatform.Android).opt(F.unit).map(_ => FirebaseAnalytics.instance),
      F.opt(flurryAgent).filter(_ => Parts.flurry_analytics),
      GeneratedBuildInfo.customCrunchyUrl, CyteRoSettings.instance, log
    );

    /// <summary>
    /// Once a whitelist is set, events without a name never pass. Example: the set {"level_start"}
    /// admits a named "level_start" and blocks "level_end".
    /// </summary>
    static bool allowed(ImmutableHashSet<string> whitelist, IAnalyticsEvent evt) =>
      whitelist == null || evt is INamedAnalyticsEvent named && whitelist.Contains(named.eventName);

    public void report(IAnalyticsEvent data, bool skipWhitelist = false, Action onCrunchySuccess = null) {
      // Each flag short-circuits, so a submit runs only after the type check, the Firebase
      // presence check and the whitelist check pass. skipWhitelist bypasses only the whitelists.
      var sent = new CyteRoReport(
        gaSubmitted: data is IConvertableToGA gaEvt
          && (skipWhitelist || allowed(settings.gaWhitelist.value, data))
          && submitGA(gaEvt),
        firebaseSubmitted: data is IFirebaseEvent fbEvt && firebase.isSome
          && (skipWhitelist || allowed(settings.firebaseWhitelist.value, data))
          && submitFirebase(fbEvt),
        flurrySubmitted: flurry.isSome && submitFlurry(data)
      );
      // Crunchy ignores the whitelists, and it is left out of the debug log because its outcome
      // arrives later.
      if (data is ICrunchyEvent crunchyEvt) foreach (var url in crunchyUrl) submitCrunchy(url, crunchyEvt.crunchy, onCrunchySuccess);
      if (log.isDebug()) log.debug(
        $"{data.GetType().Name}: GA={sent.gaSubmitted}, firebase={sent.firebaseSubmitted}, flurry={sent.flurrySubmitted}"
      );
    }

    bool submitGA(IConvertableToGA evt) {
      evt.submit(ga);
      return true;
    }

    /// <summary>
    /// When toFirebase yields errors, they are logged and the event counts as not submitted.
    /// </summary>
    bool submitFirebase(IFirebaseEvent evt) => evt.toFirebase().fold(
      errors => {
        log.error($"Can't send {evt.eventName} to Firebase: {string.Join(", ", errors)}");
        return false;
      },
      e => {
        firebase.get.logEvent(e);
        return true;
      }
    );

    bool submitFlurry(IAnalyticsEvent data) {
      // An event may be a single Flurry event, carry a list of them, or both. All are logged, with
      // the single one first.
      var events =
        (data is IFlurryEvent single ? new[] { single } : new IFlurryEvent[0])
        .Concat(data is IFlurryEvents multi ? multi.flurryEvents : ImmutableList<IFlurryEvent>.Empty)
        .ToArray();
      foreach (var evt in events) {
        var ps = evt.flurryParams();
        if (ps.Count == 0) flurry.get.logEvent(evt.eventName);
        else flurry.get.logEvent(evt.eventName, ps);
      }
      // An event with no Flurry form logs nothing and reports false.
      return events.Length != 0;
    }

    void submitCrunchy(Url url, CrunchyData data, Action onSuccess) {
      var query = new QueryString();
      query.append("v", CrunchyVersion.default_.asString());
      query.append("type", data.type);
      foreach (var kv in data.crunchyExtraParams) query.append(kv.Key, kv.Value);
      // The continuation runs off the main thread, so it is marshalled back before calling
      // onSuccess or logging. A faulted task logs its base exception's message; a completed one
      // logs its status code.
      http.GetAsync($"{url}?{query}").ContinueWith(t => ASync.OnMainThread(() => {
        if (t.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && t.Result.IsSuccessStatusCode) onSuccess?.Invoke();
        else log.warn($"Crunchy {data.type} not sent: {(t.IsFaulted ? t.Exception.GetBaseException().Message : t.Result?.StatusCode.ToString())}");
      }));
    }
  }
}
