using com.beltelor.LORVARELLib.Data;

namespace com.beltelor.ObroVia {
  /// <summary>Settings of the ObroVia services that the debug console can change.</summary>
  public static class ObroVia {
    public static string appVersion => GeneratedBuildInfo.bundleVersion;

    public static readonly PrefVal<bool>
      adNetworkLogging = PrefVal.player.boolean("ObroVia.adNetworkLogging", false),
      adNetworkTestMode = PrefVal.player.boolean("ObroVia.adNetworkTestMode", false);
  }
}
