/*
 * Defines what each screen supplies: its name parts, ScreensEnum type, tags and GameObject, back
 * handling that depends on GameFlavor, callbacks for leaving and becoming active, and a reactive
 * flag that blocks screen events.
 */
using Assets.Code.Screens.enums;
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  public interface IScreen {
    bool backButtonEnabled(GameFlavor flavor);
    string baseScreenName { get; }
    string nameSuffix { get; }
    GameObject gameObject { get; }
    bool useBackground { get; }
    ScreensEnum screenType { get; }
    ImmutableList<ScreenTag> tags { get; }

    bool handleBack();
    bool onLeaveTo(IUsableScreen newScreen);
    void onBecomeActive();

    IRxVal<bool> blockScreenEvents { get; }
  }

  /// <summary>
  /// Stored as a byte, and screens list these values in their tags.
  /// </summary>
  public enum ScreenTag: byte {
    SkipWhenGoingBackFromLottery
  }
}
