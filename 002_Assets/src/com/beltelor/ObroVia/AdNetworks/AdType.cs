/*
 * Names ad placement kinds, including Offerwall, which AdFormat lacks, and gives each kind a
 * lowercase string and a one-byte serialized form.
 */
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.AdNetworks {
  public enum AdType : byte {
    Banner,
    Interstitial, Incentivized, Offerwall
  }
  
  public static class AdType_ {
    public static readonly Str<AdType> str = new Str.LambdaStr<AdType>(t => {
      switch (t) {
        case AdType.Banner: return "banner";
        case AdType.Interstitial: return "interstitial";
        case AdType.Incentivized: return "incentivized";
        case AdType.Offerwall: return "offerwall";
        // Reached only for a value outside the four members, such as a byte cast from serialized
        // data; F.matchErr reports it.
        default: return F.matchErr<string>(nameof(AdType), t.ToString());
      }
    });

    public static readonly ISerializedRW<AdType> serializedRW =
      SerializedRW.mapTry(SerializedRW.byte_, b => (AdType) b, t => (byte) t);
  }
}
