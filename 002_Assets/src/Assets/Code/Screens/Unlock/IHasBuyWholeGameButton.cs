/*
 * Marks a usable screen that exposes a click forwarder for buying all content.
 */
using com.beltelor.LORVARELLib.Components;

namespace Assets.Code.Screens.Unlock {
  public interface IHasBuyWholeGameButton : IUsableScreen, IScreen {
    UIClickForwarder buyAllContent { get; }
  }
}
