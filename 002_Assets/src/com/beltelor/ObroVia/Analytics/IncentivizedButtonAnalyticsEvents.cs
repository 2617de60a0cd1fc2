using System.Collections.Generic;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>A screen showed its rewarded-ad offer; available tells whether an ad was ready.</summary>
  public class AE_LORVARELAds_IncentivizedButtonRender : ICrunchyEvent {
    public readonly bool available;
    public readonly string screen;

    public AE_LORVARELAds_IncentivizedButtonRender(bool available, string screen) {
      this.available = available;
      this.screen = screen;
    }

    public CrunchyData crunchy => new CrunchyData("incentivized-button-render", new Dictionary<string, string> {
      {"available", available.ToString()},
      {"screen", screen}
    });
  }
}
