/*
 * Holds the pause panel's click forwarders; close sits in a serializable option so the panel may
 * leave it empty.
 */
using System;
using com.beltelor.ObroVia.unity_serialization;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  /// <summary>The pause panel's buttons; "close" is optional.</summary>
  public class PausePanelBinding : MonoBehaviour {
    [Serializable]
    public class UIClickForwarderOption : UnityOption<UIClickForwarder> {}

    public UIClickForwarder restart, home, resume;
    public UIClickForwarderOption close = new UIClickForwarderOption();
  }
}
