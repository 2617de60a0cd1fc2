/*
 * Removes one level of nesting: Some(None) becomes None, and an outer or inner Left stays Left.
 */
namespace com.beltelor.LORVARELLib.Functional {
  public static class FlattenExts {
    public static Option<A> flatten<A>(this Option<Option<A>> opt) => opt.isSome ? opt.get : Option<A>.None;

    public static Either<L, R> flatten<L, R>(this Either<L, Either<L, R>> e) =>
      e.isRight ? e.__unsafeGetRight : new Either<L, R>(e.__unsafeGetLeft);
  }
}
