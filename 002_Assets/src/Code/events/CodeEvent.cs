/*
 * Defines inspector-built event actions and helpers that run an array of them in order; a null
 * array runs nothing and counts as unset.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.Extensions;

namespace Code.events {
  public abstract class CodeEvent : ComponentMonoBehaviour {
    public abstract void onEvent();
  }

  public static class CodeEventExts {
    public static void invoke(this CodeEvent[] evts) {
      if (evts == null) return;
      foreach (var e in evts) e.onEvent();
    }

    public static bool isSet(this CodeEvent[] evts) =>
      evts != null && evts.nonEmpty();
  }
}
