/*
 * Chains tweeners end to end into one Sequence, appending each in enumeration order. Empty input
 * yields an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

namespace com.beltelor.ObroVia.Utils {
  public static class DOTweenUtils {
    public static Sequence sequence(this IEnumerable<Tweener> tweeners) =>
      tweeners.Aggregate(DOTween.Sequence(), (s, t) => s.Append(t));
  }
}
