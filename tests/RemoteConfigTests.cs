/*
 * Tests fetching, caching and parsing remote config. Each test instance starts a ConfigServer on a
 * free loopback port and Dispose stops it, since xUnit creates an instance and disposes it per
 * test. fetch drives LORVARELConfigFetcher over the given urls and polls the future, stepping
 * frames, until it completes. It returns either the failure or the fetched JSON with its url and
 * version. The parse test reads the served JSON straight from the server's folder. The cache test
 * uses a FileCachedBlob and does not touch the server.
 */
using System.Collections.Immutable;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Assets.Code.Configuration;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.caching;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Data;
using ConfigService;
using UnityEngine;
using Xunit;

public class RemoteConfigTests : System.IDisposable {
  readonly ConfigServer server = new ConfigServer();
  readonly string baseUrl;
  /// <summary>
  /// No listener is ever started on this port, so a fetch from it fails.
  /// </summary>
  readonly string deadUrl = $"http://127.0.0.1:{freePort()}/obrovia.json";

  public RemoteConfigTests() {
    EngineHost.reset();
    baseUrl = server.start(freePort());
  }

  public void Dispose() => server.stop();

  /// <summary>
  /// Port 0 makes the OS choose a free loopback port. The listener stops at once, so the port is
  /// only known free at the time of the check.
  /// </summary>
  internal static int freePort() {
    var l = new TcpListener(IPAddress.Loopback, 0);
    l.Start();
    var port = ((IPEndPoint) l.LocalEndpoint).Port;
    l.Stop();
    return port;
  }

  /// <summary>
  /// Records the names of the opened scopes so the creator's timed steps can be checked in order.
  /// </summary>
  class NoTiming : ITiming {
    public readonly System.Collections.Generic.List<string> scopes = new System.Collections.Generic.List<string>();
    public void openScope(string name) => scopes.Add(name);
    public void closeScope() { }
    public void scopeIteration() { }
  }

  /// <summary>
  /// checkHeaders goes into the url set; with false, an answer lacking the header is accepted.
  /// </summary>
  static Either<LORVARELConfigFetcher.Failure, ConfigJsonWithURLAndCfgVer> fetch(bool checkHeaders, params string[] urls) {
    var f = LORVARELConfigFetcher.instance.fetch(
      LORVARELConfig.cfgVer, F.none<GeocodeResult>(), 5.seconds(),
      new LORVARELConfigFetcherUrls(ImmutableArray.CreateRange(System.Array.ConvertAll(urls, u => new Url(u))), checkHeaders),
      F.none<int>(), Log.defaultLogger
    );
    // Sleeps 16 ms and steps a frame per round until the future completes; the only time limit is
    // the 5 seconds given to the fetcher.
    while (!f.isCompleted) {
      Thread.Sleep(16);
      EngineHost.frame();
    }
    return f.value.get;
  }

  /// <summary>
  /// Assumes the file is valid JSON; parseJson's right value then goes through the parser, which
  /// yields the Either.
  /// </summary>
  static Either<ConfigLookupError, A> parseServed<A>(string file, Config.Parser<A> parser) =>
    Config.parseJson(File.ReadAllText(Path.Combine(serverFolder(), file))).rightValue.get.eitherAs(parser);

  /// <summary>
  /// CallerFilePath fills in this source file's path when compiling, so the folder is found
  /// relative to the tests folder whatever the working directory.
  /// </summary>
  internal static string serverFolder([System.Runtime.CompilerServices.CallerFilePath] string file = null) =>
    Path.Combine(Path.GetDirectoryName(file), "..", "stubs", "config-server");

  [Fact]
  public void deadUrlLosesToTheServerWhoseConfigParses() {
    // The dead url is tried and fails, and the server url supplies the config.
    var fetched = fetch(true, deadUrl, baseUrl + "obrovia.json").rightValue.get;
    Assert.Equal(LORVARELConfig.cfgVer, fetched.version);
    var timing = new NoTiming();
    // Building the config opens two timing scopes; 90 is the interstitial cooldown held in the
    // served file.
    var cfg = LORVARELConfigCreator.apply(fetched.configJson, LORVARELConfig.parser, timing).rightValue.get;
    Assert.Equal(90, cfg.interstitials.get.cooldownBetweenInterstitials);
    Assert.Equal(new[] { "json_to_IConfig", "IConfig_to_LORVARELConfig" }, timing.scopes);
  }

  [Fact]
  public void everyFailureIsListedAndAResponseWithoutTheHeaderIsRefusedUnlessUnchecked() {
    // Without organization the server answers without the header the fetcher checks.
    server.organization = null;
    var failure = fetch(true, deadUrl, baseUrl + "obrovia.json").leftValue.get;
    // One error per url, in the order given: the dead url's network error, then the server's
    // wrong-header error.
    Assert.Equal(2, failure.errors.Length);
    Assert.IsType<ConfigWWWError>(failure.errors[0]._1);
    // Compared only up to the path, so anything reportUrl adds after the path is ignored.
    Assert.Equal(deadUrl, failure.errors[0]._2.reportUrl.GetLeftPart(System.UriPartial.Path));
    Assert.IsType<ConfigWrongHeaderError>(failure.errors[1]._1);
    // The same answer is accepted once header checking is off.
    Assert.True(fetch(false, baseUrl + "obrovia.json").isRight);
  }

  [Fact]
  public void cacheKeepsTheLastGoodConfigAndClearsGarbage() {
    var blob = new FileCachedBlob("config-cache-test");
    var ops = ConfigJsonWithURLCacheOps.instance;
    var url = new System.Uri("http://127.0.0.1/game-common.json");
    var fetched = new ConfigJsonWithURL("{}", new ConfigFetcher.Urls(url, url));
    // Storing and reading back gives an equal value.
    ops.store(blob, fetched, Log.defaultLogger);
    Assert.Equal(fetched, ops.read(blob, Log.defaultLogger).get);
    // Bytes that are not a stored config make read return none, and the blob is left empty as
    // well.
    blob.store(Encoding.UTF8.GetBytes("garbage"));
    Assert.True(ops.read(blob, Log.defaultLogger).isEmpty);
    Assert.True(blob.read().isEmpty);
  }

  [Fact]
  public void servedLayersParse() {
    var common = parseServed("game-common.json", GameConfigCommon.parser).rightValue.get;
    Assert.Equal(120.seconds(), common.rateUs.delayTime);
    Assert.Equal(new[] { ScreensEnum.Play, ScreensEnum.LevelFinished, ScreensEnum.CarSelect }, common.generalSettings.showBannerScreens);
    Assert.True(common.generalSettings.showOfferwallScreens.ContainsKey(ScreensEnum.CarSelect));
    Assert.Equal(2u, common.initSettings.initLORVARELAdsAtNthLevelLoad);
    // Two cars a page is what lets one trigger pull in the first-scene purchase test reach Car3.
    Assert.Equal(2u, parseServed("game-fkrs.json", FKRsGameConfig.parser).rightValue.get.carSelectCfg.itemsPerPage);
  }
}
