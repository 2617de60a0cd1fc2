/*
 * Error types for a fetched config that could not be applied: a lookup failure while reading, with
 * its urls, or a parsing failure. programmerErrorMessage renders either one as text.
 */
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>Why a fetched config could not be applied: one of the classes below.</summary>
  public interface ApplyError { }

  public static class ApplyErrorExts {
    /// <summary>
    /// `as` yields null for other error classes, so only these two produce text. An init error is
    /// rendered in full, while a parsing error shows only its inner error and leaves out the urls.
    /// </summary>
    public static Option<string> programmerErrorMessage(this ApplyError err) =>
      F.opt(err as ApplyInitError).map(a => a.ToString())
      || F.opt(err as ConfigApplyError).map(e => e.error.ToString());
  }

  public class ApplyInitError : ApplyError {
    public readonly ConfigFetcher.Urls url;
    public readonly ReadError error;

    public ApplyInitError(ConfigFetcher.Urls url, ReadError error) {
      this.url = url;
      this.error = error;
    }

    public override string ToString() => 
      $"{nameof(ApplyInitError)}[\n" +
      $"{nameof(url)}: {url},\n" +
      $"{nameof(error)}: {error}\n" +
      $"]";
  }

  public class ConfigApplyError : ApplyError {
    public readonly Config.ParsingError error;
    public readonly ConfigFetcher.Urls urls;

    public ConfigApplyError(
      Config.ParsingError error,
      ConfigFetcher.Urls urls
    ) {
      this.error = error;
      this.urls = urls;
    }

    public override string ToString() => 
      $"{nameof(ConfigApplyError)}[{error}]";
  }
}
