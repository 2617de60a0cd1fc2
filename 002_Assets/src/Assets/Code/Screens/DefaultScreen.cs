using System.Collections.Immutable;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// A screen shown by activating its object and hidden by deactivating it.
  /// </summary>
  public abstract class DefaultScreen : IScreen {
    public ScreensEnum screenType { get; }
    public string nameSuffix { get; }
    public virtual string baseScreenName => screenType.ToString();
    public abstract GameObject gameObject { get; }
    public virtual bool useBackground => true;
    public virtual ImmutableList<ScreenTag> tags => ImmutableList<ScreenTag>.Empty;
    public virtual IRxVal<bool> blockScreenEvents => RxVal.a(false);

    protected DefaultScreen(ScreensEnum screenType, string nameSuffix) {
      this.screenType = screenType;
      this.nameSuffix = nameSuffix;
    }

    public virtual bool backButtonEnabled(GameFlavor flavor) => true;

    /// <summary>False: back is not handled here, the controller returns to the previous screen.</summary>
    public virtual bool handleBack() => false;

    /// <summary>Hides the screen; true keeps it in the back history.</summary>
    public virtual bool onLeaveTo(IUsableScreen newScreen) {
      disable();
      return true;
    }

    public virtual void onBecomeActive() => gameObject.SetActive(true);

    public virtual void disable() => gameObject.SetActive(false);
  }
}
