/*
 * Pairs an offerwall's functions, held as either game-handled (left) or SDK-handled (right), with
 * the flag saying whether the offerwall is worth more than a banner. The single-side constructors
 * wrap their argument into the Either, and network reads the network from whichever side is
 * present.
 */
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.AdNetworks {
  public struct LorvarelOfferwall {
    public readonly Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> fns;
    public readonly OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner;

    public LorvarelOfferwall(Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> fns, OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner) {
      this.fns = fns;
      this.moreExpensiveThanBanner = moreExpensiveThanBanner;
    }

    /// <summary>
    /// Wraps game-handled functions as the left side, with the SDK-handled type fixed as right.
    /// </summary>
    public LorvarelOfferwall(GameHandledOfferwallFns fns, OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner) : 
      this(fns.left().r<SdkHandledOfferwallFns>(), moreExpensiveThanBanner) { }
    public LorvarelOfferwall(SdkHandledOfferwallFns fns, OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner) :
      this(fns.right().l<GameHandledOfferwallFns>(), moreExpensiveThanBanner) { }

    /// <summary>
    /// Swaps the functions while keeping the flag.
    /// </summary>
    public LorvarelOfferwall withFns(Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> fns) =>
      new LorvarelOfferwall(fns, moreExpensiveThanBanner);

    public override string ToString() =>
      $"{nameof(LorvarelOfferwall)}[{nameof(fns)}: {fns}, {moreExpensiveThanBanner}]";

    public AdNetwork network { get {
      return fns.fold(a => a.network, a => a.network);
    }}
  }
}
