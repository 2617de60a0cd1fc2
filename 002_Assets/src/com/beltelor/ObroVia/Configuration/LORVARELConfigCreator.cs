/*
 * Turns fetched config JSON into a typed value in two timed steps, JSON text to IConfig and then
 * IConfig to A through the given parser. Either failure becomes an ApplyError that carries the
 * source URLs.
 */
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Utilities;

namespace com.beltelor.ObroVia.Configuration {
  public static class LORVARELConfigCreator {
    /* Takes configuration JSON and creates an instance of type `A` from it using
     * given parser. */
    public static Either<ApplyError, A> apply<A>(
      ConfigJsonWithURL cfgJson, Config.Parser<A> parser, ITiming timing
    ) {
      timing.openScope($"json_to_{nameof(IConfig)}");
      // The second step sits in flatMapRight, so a JSON error skips it and its timing scope
      // entirely.
      var either = Config.parseJson(cfgJson.json);
      timing.closeScope();
      return
        either
        .mapLeft<ApplyError>(err => new ConfigApplyError(err, cfgJson.urls))
        .flatMapRight(cfg => {
          timing.openScope($"{nameof(IConfig)}_to_{typeof(A).Name}");
          var result = cfg.eitherAs(parser);
          timing.closeScope();
          // A read error keeps the parsed IConfig next to the parser error, so the report shows
          // what was received.
          return result.mapLeft<ApplyError>(err => new ApplyInitError(cfgJson.urls, new ReadError(cfg, err)));
        });
    }
  }
}
