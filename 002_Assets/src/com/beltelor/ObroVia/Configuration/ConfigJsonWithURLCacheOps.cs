/*
 * Provides a single shared set of cache operations for the fetched config, reading and writing it
 * with ConfigJsonWithURL's own serializer.
 */
using com.beltelor.LORVARELLib.Data;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>Keeps the last good fetched config.</summary>
  public class ConfigJsonWithURLCacheOps : LORVARELCacheOpsBase<ConfigJsonWithURL> {
    public static readonly ConfigJsonWithURLCacheOps instance = new ConfigJsonWithURLCacheOps();

    ConfigJsonWithURLCacheOps() { }

    public override ISerializedRW<ConfigJsonWithURL> serializedRW => ConfigJsonWithURL.serializedRW;
  }
}
