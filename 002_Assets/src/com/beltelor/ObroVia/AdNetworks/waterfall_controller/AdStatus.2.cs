/*
 * Outcomes of an ad fetch. GotAd wraps a fetched value and is built through the a factory, Failure
 * records whether the cause was no fill, and AdExpired marks an expired ad. Failure and AdExpired
 * have private constructors, so their static instances are the only ones.
 */
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using static com.beltelor.LORVARELLib.Functional.F;

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  /** Describes state in which ad netwrods are (did they have ad ready?) **/
  public static class AdStatus<A> {
    public class GotAd : IAdStatus<A> {
      [PublicAPI] public readonly A value;

      [PublicAPI] public static IAdStatus<A> a(A value) => new GotAd(value);

      GotAd(A value) { this.value = value; }

      public override string ToString() => $"{nameof(GotAd)}({value})";
    }

    public class Failure : IAdStatus<A> {
      [PublicAPI] public readonly bool noFill;
      [PublicAPI] public readonly AdFetchReportState reportState;

      Failure(bool noFill) {
        this.noFill = noFill;
        // A noFill of true maps to NoFill and false maps to Fail, so noFillInstance reports NoFill
        // and generalInstance reports Fail.
        reportState = noFill ? AdFetchReportState.NoFill : AdFetchReportState.Fail;
      }

      public override string ToString() => $"{nameof(Failure)}[{nameof(noFill)}={noFill}]";

      [PublicAPI] public static readonly Failure noFillInstance = new Failure(true);
      [PublicAPI] public static readonly Failure generalInstance = new Failure(false);
    }
    
    public class AdExpired : IAdStatus<A> {
      AdExpired() { }
      public override string ToString() => nameof(AdExpired);
      public static readonly IAdStatus<A> instance = new AdExpired();
    }
  }
}
