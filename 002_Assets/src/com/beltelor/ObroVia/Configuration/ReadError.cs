/*
 * Pairs a config lookup error with the config it came from, for use in apply errors and log text.
 */
using com.beltelor.LORVARELLib.Configuration;

namespace com.beltelor.ObroVia.Configuration {
  public struct ReadError {
    public readonly IConfig config;
    public readonly ConfigLookupError error;

    public ReadError(IConfig config, ConfigLookupError error) {
      this.config = config;
      this.error = error;
    }

    public override string ToString() => 
      $"{nameof(ReadError)}["
      + $"{nameof(error)}: {error},"
      + $"{nameof(config)}: {config}"
      + "]";
  }
}
