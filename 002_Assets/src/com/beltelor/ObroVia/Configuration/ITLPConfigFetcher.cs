/*
 * Declares fetching config for a config version, with optional device geocoding and player age, a
 * timeout, URLs and a log; the Future resolves to either a fetch failure or the config JSON with
 * its URL and version.
 */
namespace com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.ObroVia.Data;


public interface ITLPConfigFetcher {
  Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithURLAndCfgVer>> fetch(
    CfgVer cfgVer, Option<GeocodeResult> deviceGeocoding,
    Duration fetchTimeout, LORVARELConfigFetcherUrls urls, Option<int> playerAge, ILog log
  );
}
