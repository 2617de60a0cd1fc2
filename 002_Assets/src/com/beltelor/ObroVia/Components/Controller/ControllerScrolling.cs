using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.ObroVia.Components.Controller {
  /// <summary>Turns controller trigger presses into scrolling while enabled.</summary>
  public class ControllerScrolling : MonoBehaviour {
    public class Init : IDisposable {
      readonly ISubscription subscription;
      bool enabled;

      /// <summary>Each trigger press while enabled and the object is active scrolls by one.</summary>
      public Init(
        ControllerScrolling backing, Camera canvasCamera, IRxVal<ScreenPosition> mouse,
        Act<InputController.Trigger, float> scroll
      ) {
        subscription = InputController.track(InputController.triggersList, holding: false).subscribe(trigger => {
          if (enabled && backing.isActiveAndEnabled) scroll(trigger, 1);
        });
      }

      public void setEnabled(bool enabled) => this.enabled = enabled;

      public void Dispose() => subscription.unsubscribe();
    }
  }
}
