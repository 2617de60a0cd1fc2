/*
 * Fetches the remote config from several base URLs at once and keeps the first success. fetch
 * builds a query string about the build, platform and player, then gives each base URL two forms:
 * one for the request that also carries a timestamp and segment, and one for error reports without
 * them. fetchConfig starts every request, bounds each by the timeout, optionally checks a server
 * header, and gathers the errors into a Failure that it logs. The no-op fetcher returns the
 * unfulfilled future instead of requesting anything.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.ObroVia.Data;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Net;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>
  /// Base URLs to try, and whether each response must carry the expected organisation header.
  /// </summary>
  public class LORVARELConfigFetcherUrls {
    public readonly ImmutableArray<Url> urls;
    public readonly bool checkServerHeaders;

    public LORVARELConfigFetcherUrls(ImmutableArray<Url> urls, bool checkServerHeaders) {
      this.urls = urls;
      this.checkServerHeaders = checkServerHeaders;
    }
  }

  public static class ITLPConfigFetcherExts {
    public static Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithURLAndCfgVer>>
    fetchObroViaCfg(
      this ITLPConfigFetcher fetcher,
      Duration fetchTimeout, LORVARELConfigFetcherUrls urls, Option<GeocodeResult> deviceGeocoding, Option<int> playerAge,
      ILog log
    ) {
      // Supplies this layer's cfgVer, so callers pass only the runtime inputs.
      return fetcher.fetch(LORVARELConfig.cfgVer, deviceGeocoding, fetchTimeout, urls, playerAge, log);
    }
  }

  public class LORVARELConfigFetcherNoOp : ITLPConfigFetcher {
    /// <summary>
    /// Private, so the shared instance below is the only one.
    /// </summary>
    private LORVARELConfigFetcherNoOp() { }

    public static readonly ITLPConfigFetcher instance = new LORVARELConfigFetcherNoOp();

    public Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithURLAndCfgVer>> fetch(
      CfgVer cfgVer, Option<GeocodeResult> deviceGeocoding, Duration fetchTimeout, LORVARELConfigFetcherUrls urls,
      Option<int> playerAge, ILog log
    ) {
      // Requests nothing and hands back the unfulfilled future.
      return Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithURLAndCfgVer>>.unfulfilled;
    }
  }

  public class LORVARELConfigFetcher : ITLPConfigFetcher {
    private LORVARELConfigFetcher() { }

    public static readonly ITLPConfigFetcher instance = new LORVARELConfigFetcher();

    public Future<Either<Failure, ConfigJsonWithURLAndCfgVer>> fetch(
      CfgVer cfgVer, Option<GeocodeResult> deviceGeocoding, Duration fetchTimeout,
      LORVARELConfigFetcherUrls urls, Option<int> playerAge, ILog log
    ) {
      var reportQs = new QueryString();
      reportQs.append("game", GeneratedBuildInfo.productShortName);
      reportQs.append("platform", Platform.name);
      reportQs.append("subplatform", Platform.subname);
      reportQs.append("app-ver", ObroVia.appVersion);
      // Appends one game-variant parameter per value it yields, and none when it is empty; the
      // device-country and age loops below work the same way.
      foreach (var gameVariantName in GeneratedBuildInfo.gameVariantName)
        reportQs.append("game-variant", gameVariantName);
      reportQs.append("cfg-ver", cfgVer.value);
      reportQs.append("build", Debug.isDebugBuild ? "debug" : "prod");
      foreach (var geocoding in deviceGeocoding) reportQs.append("device-country", geocoding.countryCode);
      foreach (var age in playerAge) reportQs.append("age", age.s());

      // Taken before t and segment are added, so report URLs lack the timestamp and segment while
      // fetch URLs include them.
      var reportUrl = reportQs.queryString;
      // Local-time ticks make each fetch URL differ from the one before.
      reportQs.append("t", DateTime.Now.Ticks.s());
      reportQs.append("segment", ObroViaAnalytics.segment.value.s());
      var fetchUrlQs = reportQs.queryString;
      // Each base URL becomes a pair of fetch and report URIs, with the matching query string
      // appended after "?".
      return fetchConfig(
        fetchTimeout, urls.urls, urls.checkServerHeaders,
        url => new ConfigFetcher.Urls(
          new Uri($"{url.s()}?{fetchUrlQs.s()}"), new Uri($"{url.s()}?{reportUrl.s()}")
        ),
        (cfg, fetchUrls) => new ConfigJsonWithURLAndCfgVer(new ConfigJsonWithURL(cfg, fetchUrls), cfgVer),
        log
      );
    }

    /// <summary>
    /// Generic over the result: resultMapper builds A from the body text and the URLs used, and
    /// every error is paired with those same URLs.
    /// </summary>
    public static Future<Either<Failure, A>> fetchConfig<A>(
      Duration fetchTimeout,
      ImmutableArray<Url> urls,
      bool checkServerHeaders,
      Fn<Url, ConfigFetcher.Urls> fetchUrlMapper,
      Fn<string, ConfigFetcher.Urls, A> resultMapper,
      ILog log
    ) {
      // One request per URL, all started at once; each is bounded by the timeout and, when
      // checkServerHeaders is set, checked for the expected organisation header.
      var rs =
        from url in urls
        let fetchUrls = fetchUrlMapper(url)
        select
          ConfigFetcher.checkingServerHeader(
            ConfigFetcher.fetch(fetchUrls).withTimeout(fetchTimeout), "X-Organization",
            "Example Games Studio", checkServerHeaders
          )._2.content().map(
            e => e.map(
              err => F.t(err, fetchUrls),
              cfg => resultMapper(cfg, fetchUrls)
            )
          );

      // When the collect path is taken, the gathered (error, urls) pairs are made into an
      // ImmutableArray and then, in mapLeft, wrapped as a Failure and logged; a success goes
      // through without logging.
      return
        Future.firstOfSuccessfulCollect(
          rs,
          errs => ImmutableArray.ToImmutableArray(errs)
        ).map(e => e.mapLeft(errs => {
          var failure = new Failure(errs);
          logErrors(failure, log);
          return failure;
        }));
    }
    
    /// <summary>
    /// ConfigWWWError entries are logged as warnings and every other kind as errors; the willLog
    /// check skips building the message when that level is off.
    /// </summary>
    public static void logErrors(Failure failure, ILog log) {
      foreach (var err in failure.errors) {
        var level = err._1 is ConfigWWWError ? Log.Level.WARN : Log.Level.ERROR;
        if (log.willLog(level)) log.log(level, $"While fetching {err._2.reportUrl}: {err._1}");
      }
    }

    /// <summary>
    /// Each error sits next to the URLs of the request that caused it, and logErrors prints the
    /// report URL.
    /// </summary>
    public struct Failure {
      public readonly ImmutableArray<Tpl<ConfigFetchError, ConfigFetcher.Urls>> errors;

      public Failure(ImmutableArray<Tpl<ConfigFetchError, ConfigFetcher.Urls>> errors) { this.errors = errors; }

      public override string ToString() =>
        $"{nameof(LORVARELConfigFetcher)}.{nameof(Failure)}({errors.asString()})";
    }
  }
}
