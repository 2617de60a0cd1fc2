/*
 * Holds an A, a B or both as two Options; the public constructor sets only thisValue, leaving
 * thatValue None.
 */
namespace com.beltelor.LORVARELLib.Functional {
  /// <summary>A, B, or both.</summary>
  public struct These<A, B> {
    public readonly Option<A> thisValue;
    public readonly Option<B> thatValue;

    public These(A a) : this(F.some(a), Option<B>.None) { }

    These(Option<A> thisValue, Option<B> thatValue) {
      this.thisValue = thisValue;
      this.thatValue = thatValue;
    }

    public override string ToString() => $"These({thisValue}, {thatValue})";
  }
}
