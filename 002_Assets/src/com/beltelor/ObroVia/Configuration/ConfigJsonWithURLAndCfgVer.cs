/*
 * Pairs a JSON body and its URLs with a configuration version, forming one value type that
 * compares, hashes and serializes as that pair. Its reader-writer chains the JSON-with-URLs
 * reader-writer with the version one. Its two Str renderers reuse the inner renderers and append
 * the version.
 */
using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.ObroVia.Configuration {
  public struct ConfigJsonWithURLAndCfgVer : IEquatable<ConfigJsonWithURLAndCfgVer> {
    public readonly ConfigJsonWithURL configJson;
    public readonly CfgVer version;

    public ConfigJsonWithURLAndCfgVer(ConfigJsonWithURL configJson, CfgVer version) {
      this.configJson = configJson;
      this.version = version;
    }

    #region Equality members

    public bool Equals(ConfigJsonWithURLAndCfgVer other) {
      return configJson.Equals(other.configJson) && version.Equals(other.version);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is ConfigJsonWithURLAndCfgVer && Equals((ConfigJsonWithURLAndCfgVer) obj);
    }

    public override int GetHashCode() { unchecked { return (configJson.GetHashCode()*397) ^ version.GetHashCode(); } }

    public static bool operator ==(ConfigJsonWithURLAndCfgVer left, ConfigJsonWithURLAndCfgVer right) { return left.Equals(right); }
    public static bool operator !=(ConfigJsonWithURLAndCfgVer left, ConfigJsonWithURLAndCfgVer right) { return !left.Equals(right); }
    #endregion

    public override string ToString() { return string.Format("ConfigJsonWithURLAndCfgVer[version={0}, configJson={1}]", version, configJson); }

    /// <summary>
    /// Encodes the JSON-with-URLs part and then the version; the mapping wraps every decoded pair
    /// in some, so only the inner readers can reject input.
    /// </summary>
    public static readonly ISerializedRW<ConfigJsonWithURLAndCfgVer> serializedRW =
      SerializedRW.map(
        SerializedRW.and(ConfigJsonWithURL.serializedRW, CfgVer.serializedRW),
        t => F.some(new ConfigJsonWithURLAndCfgVer(t._1, t._2)),
        c => F.t(c.configJson, c.version)
      );

    /// <summary>
    /// Renders the inner value with the given renderer, then a space and the version's ToString;
    /// with version "7", the text ends in " CfgVer(7)".
    /// </summary>
    private string strString(Str<ConfigJsonWithURL> str) { return string.Format("{0} {1}", str.asString(configJson), version); }

    public static readonly Str<ConfigJsonWithURLAndCfgVer>
      reportStr = new Str.LambdaStr<ConfigJsonWithURLAndCfgVer>(a => a.strString(ConfigJsonWithURL.reportStr)),
      fetchStr = new Str.LambdaStr<ConfigJsonWithURLAndCfgVer>(a => a.strString(ConfigJsonWithURL.fetchStr));
  }
}
