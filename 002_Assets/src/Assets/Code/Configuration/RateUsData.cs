/*
 * Holds a single Duration, delayTime; there is no parser here, and ToString labels it RateUs.
 */
using com.beltelor.LORVARELLib.Data;

namespace Assets.Code.Configuration {
  public struct RateUsData {
    public readonly Duration delayTime;

    public RateUsData(Duration delayTime) {
      this.delayTime = delayTime;
    }

    public override string ToString() {
      return "RateUs[" +
             $"{nameof(delayTime)}: {delayTime}, " +
             "]";
    }
  }
}
