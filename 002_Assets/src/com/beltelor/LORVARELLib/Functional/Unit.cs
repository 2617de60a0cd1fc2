/*
 * A type with a single value, for results or events that carry no data.
 */
namespace com.beltelor.LORVARELLib.Functional {
  public struct Unit {
    public static readonly Unit instance = new Unit();
    public override string ToString() => "()";
  }
}
