/*
 * Provides a Str instance that renders an optional ad network as its name, or as "no-fill" when no
 * network is present.
 */
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;

namespace com.beltelor.ObroVia.Analytics {
  public static class CrunchyHelpers {
    [PublicAPI]
    public static readonly Str<Option<AdNetwork>> networkOptStr =
      new Str.LambdaStr<Option<AdNetwork>>(option =>
        option.fold("no-fill", net => net.name())
      );
  }
}
