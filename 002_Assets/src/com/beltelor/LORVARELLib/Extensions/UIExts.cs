/*
 * Gives GameObjects a click stream and Graphics an alpha setter.
 */
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class UIExts {
    /// <summary>Clicks on the object.</summary>
    public static IObservable<Unit> uiClick(this GameObject go) => go.EnsureComponent<UIClickForwarder>().onClick;

    public static void applyAlpha(this Graphic g, float alpha) => g.color = g.color.withAlpha(alpha);
  }
}
