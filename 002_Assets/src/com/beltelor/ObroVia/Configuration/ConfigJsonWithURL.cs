/*
 * Holds a fetched configuration JSON body together with its fetch and report URLs, as a value type
 * with field-wise equality. Its reader-writer stores the JSON string followed by the URLs. Its two
 * Str renderers each print only one of the URLs and leave out the JSON that ToString includes.
 */
using System;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.ObroVia.Configuration {
  public struct ConfigJsonWithURL : IEquatable<ConfigJsonWithURL> {
    public readonly string json;
    public readonly ConfigFetcher.Urls urls;

    public ConfigJsonWithURL(string json, ConfigFetcher.Urls urls) {
      this.json = json;
      this.urls = urls;
    }

    public override string ToString() { return string.Format("ConfigJsonWithURL[{0}, json={1}]", urls, json); }

    #region Equality members

    public bool Equals(ConfigJsonWithURL other) {
      return string.Equals(json, other.json) && urls.Equals(other.urls);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is ConfigJsonWithURL && Equals((ConfigJsonWithURL) obj);
    }

    /// <summary>
    /// Multiplying by 397 before the XOR mixes the two field hashes; unchecked lets the product
    /// wrap on overflow instead of throwing.
    /// </summary>
    public override int GetHashCode() { unchecked { return ((json != null ? json.GetHashCode() : 0)*397) ^ urls.GetHashCode(); } }

    public static bool operator ==(ConfigJsonWithURL left, ConfigJsonWithURL right) { return left.Equals(right); }
    public static bool operator !=(ConfigJsonWithURL left, ConfigJsonWithURL right) { return !left.Equals(right); }
    #endregion

    public static readonly ISerializedRW<ConfigJsonWithURL> serializedRW =
      SerializedRW.map(
        SerializedRW.and(SerializedRW.str, ConfigFetcher.Urls.serializedRW),
        t => F.some(new ConfigJsonWithURL(t._1, t._2)),
        c => F.t(c.json, c.urls)
      );

    /// <summary>
    /// reportStr prints urls.reportUrl and fetchStr prints urls.fetchUrl, each through its
    /// ToString.
    /// </summary>
    public static readonly Str<ConfigJsonWithURL>
      reportStr = new Str.LambdaStr<ConfigJsonWithURL>(a => a.urls.reportUrl.ToString()),
      fetchStr = new Str.LambdaStr<ConfigJsonWithURL>(a => a.urls.fetchUrl.ToString());
  }
}
