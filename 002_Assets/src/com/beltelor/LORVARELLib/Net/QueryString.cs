using System;
using System.Collections.Generic;
using System.Linq;

namespace com.beltelor.LORVARELLib.Net {
  /// <summary>Builds a URL query: key=value pairs, escaped, in the order appended.</summary>
  public class QueryString {
    readonly List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();

    public void append(string key, string value) => pairs.Add(new KeyValuePair<string, string>(key, value));

    public string queryString =>
      string.Join("&", pairs.Select(kv => $"{Uri.EscapeDataString(kv.Key)}={Uri.EscapeDataString(kv.Value)}"));

    public override string ToString() => queryString;
  }
}
