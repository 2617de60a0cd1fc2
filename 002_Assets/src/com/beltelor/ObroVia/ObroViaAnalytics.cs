using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia {
  /// <summary>Who the player is to analytics: an id and an A/B segment, chosen once and kept.</summary>
  public static class ObroViaAnalytics {
    public static readonly PrefVal<string> clientId = PrefVal.player.custom("ObroViaAnalytics.clientId", "", s => s, F.some);
    /// <summary>0 to 99.</summary>
    public static readonly PrefVal<int> segment = PrefVal.player.integer("ObroViaAnalytics.segment", -1);

    static ObroViaAnalytics() {
      if (clientId.value.Length == 0) clientId.value = Guid.NewGuid().ToString();
      if (segment.value < 0) segment.value = new Random().Next(100);
    }
  }
}
