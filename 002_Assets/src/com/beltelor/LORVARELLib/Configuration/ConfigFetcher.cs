/*
 * Fetches config text with a shared HttpClient and turns every outcome into an Either of a
 * ConfigFetchError or a Response. fetch starts the request task, and a coroutine on the ASync
 * helper polls it once a frame, completing the future from the player loop. checkingServerHeader
 * takes a fetch already wrapped by Future.timeout and folds a timeout, a failed request or a wrong
 * header into one error future, also given wrapped as Checked for reading the body.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Configuration {
  /// <summary>
  /// Downloads config JSON over HTTP. Requests run off the main thread; their results arrive on
  /// the player loop.
  /// </summary>
  public static class ConfigFetcher {
    /// <summary>The address fetched, and the shorter one shown in logs and reports.</summary>
    public struct Urls : IEquatable<Urls> {
      /// <summary>
      /// Error texts print reportUrl; only fetchUrl is requested.
      /// </summary>
      public readonly Uri fetchUrl, reportUrl;

      public Urls(Uri fetchUrl, Uri reportUrl) {
        this.fetchUrl = fetchUrl;
        this.reportUrl = reportUrl;
      }

      /// <summary>
      /// Stored as the two URIs' strings and rebuilt with new Uri on read.
      /// </summary>
      public static readonly ISerializedRW<Urls> serializedRW = SerializedRW.map(
        SerializedRW.and(SerializedRW.str, SerializedRW.str),
        t => F.some(new Urls(new Uri(t._1), new Uri(t._2))),
        u => F.t(u.fetchUrl.ToString(), u.reportUrl.ToString())
      );

      /// <summary>
      /// Equal when both addresses are equal.
      /// </summary>
      public bool Equals(Urls other) => Equals(fetchUrl, other.fetchUrl) && Equals(reportUrl, other.reportUrl);
      public override bool Equals(object obj) => obj is Urls u && Equals(u);
      public override int GetHashCode() => HashCode.Combine(fetchUrl, reportUrl);
      public override string ToString() => $"{nameof(Urls)}[fetch: {fetchUrl}, report: {reportUrl}]";
    }

    public class Response {
      public readonly Urls urls;
      public readonly HttpResponseMessage message;
      public readonly string text;

      public Response(Urls urls, HttpResponseMessage message, string text) {
        this.urls = urls;
        this.message = message;
        this.text = text;
      }

      /// <summary>
      /// Only the header's first value is returned; None when the header is absent.
      /// </summary>
      public Option<string> header(string name) =>
        message.Headers.TryGetValues(name, out var values) ? F.some(values.First()) : F.none<string>();
    }

    /// <summary>A fetch whose response passed its checks; content() is the body text.</summary>
    public class Checked {
      readonly Future<Either<ConfigFetchError, Response>> response;

      public Checked(Future<Either<ConfigFetchError, Response>> response) { this.response = response; }

      /// <summary>
      /// Errors pass through; only a successful response is turned into its body text.
      /// </summary>
      public Future<Either<ConfigFetchError, string>> content() => response.map(e => e.mapRight(r => r.text));
    }

    /// <summary>
    /// One client serves every fetch.
    /// </summary>
    static readonly HttpClient client = new HttpClient();

    public static Future<Either<ConfigFetchError, Response>> fetch(Urls urls) =>
      Future<Either<ConfigFetchError, Response>>.async(p => ASync.StartCoroutine(awaitTask(get(urls), p.complete)));

    /// <summary>
    /// The body is read even for an error status; a non-success status then gives an error such as
    /// "HTTP 404" and the text is dropped. Any thrown exception becomes a ConfigWWWError with its
    /// message, so the task completes with a value.
    /// </summary>
    static async Task<Either<ConfigFetchError, Response>> get(Urls urls) {
      try {
        var message = await client.GetAsync(urls.fetchUrl);
        var text = await message.Content.ReadAsStringAsync();
        return message.IsSuccessStatusCode
          ? new Either<ConfigFetchError, Response>(new Response(urls, message, text))
          : new Either<ConfigFetchError, Response>(new ConfigWWWError(urls, $"HTTP {(int) message.StatusCode}"));
      }
      catch (Exception e) {
        return new Either<ConfigFetchError, Response>(new ConfigWWWError(urls, e.Message));
      }
    }

    /// <summary>
    /// Polls once a frame, so onDone runs on the player loop in the first frame that finds the task
    /// done.
    /// </summary>
    static IEnumerator awaitTask<A>(Task<A> task, Act<A> onDone) {
      while (!task.IsCompleted) yield return null;
      onDone(task.Result);
    }

    /// <summary>
    /// A timed out fetch, or (when checking) a response without the header having the value,
    /// becomes an error.
    /// </summary>
    public static Tpl<Future<Either<ConfigFetchError, Response>>, Checked> checkingServerHeader(
      Future<Either<Duration, Either<ConfigFetchError, Response>>> fetched, string header, string expected,
      bool check = true
    ) {
      // A Left from the timeout becomes ConfigTimeoutError; a fetch error passes through; a
      // response passes when check is false or its header has the expected value, else the error
      // records what the header held, None when missing.
      var response = fetched.map(timedOut => timedOut.fold(
        duration => new Either<ConfigFetchError, Response>(new ConfigTimeoutError(duration)),
        e => e.flatMapRight(r =>
          !check || r.header(header).exists(expected)
            ? new Either<ConfigFetchError, Response>(r)
            : new Either<ConfigFetchError, Response>(new ConfigWrongHeaderError(r.urls, header, r.header(header)))
        )
      ));
      // Both members are the same future; Checked only adds content().
      return F.t(response, new Checked(response));
    }
  }

  /// <summary>
  /// Base of the three fetch failures: request error, timeout and wrong header.
  /// </summary>
  public abstract class ConfigFetchError { }

  /// <summary>The request failed: no connection, or an HTTP error status.</summary>
  public class ConfigWWWError : ConfigFetchError {
    public readonly ConfigFetcher.Urls urls;
    public readonly string error;

    public ConfigWWWError(ConfigFetcher.Urls urls, string error) {
      this.urls = urls;
      this.error = error;
    }

    public override string ToString() => $"{nameof(ConfigWWWError)}[{urls.reportUrl}: {error}]";
  }

  public class ConfigTimeoutError : ConfigFetchError {
    public readonly Duration timeout;
    public ConfigTimeoutError(Duration timeout) { this.timeout = timeout; }
    public override string ToString() => $"{nameof(ConfigTimeoutError)}[{timeout}]";
  }

  public class ConfigWrongHeaderError : ConfigFetchError {
    public readonly ConfigFetcher.Urls urls;
    public readonly string header;
    public readonly Option<string> value;

    public ConfigWrongHeaderError(ConfigFetcher.Urls urls, string header, Option<string> value) {
      this.urls = urls;
      this.header = header;
      this.value = value;
    }

    public override string ToString() => $"{nameof(ConfigWrongHeaderError)}[{urls.reportUrl}: {header} = {value}]";
  }
}
