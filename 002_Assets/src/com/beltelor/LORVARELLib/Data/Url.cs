/*
 * Url wraps a string and compares, hashes and prints as that string.
 */
using System;

namespace com.beltelor.LORVARELLib.Data {
  public struct Url : IEquatable<Url> {
    public readonly string url;

    public Url(string url) { this.url = url; }

    public bool Equals(Url other) => url == other.url;
    public override bool Equals(object obj) => obj is Url u && Equals(u);
    /// <summary>
    /// A null url hashes to 0.
    /// </summary>
    public override int GetHashCode() => url?.GetHashCode() ?? 0;
    public override string ToString() => url;
  }
}
