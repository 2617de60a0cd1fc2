/*
 * On Start, for as long as this component lives, shows every direct child while a device is
 * connected and hides them all when none is.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace com.beltelor.ObroVia.Components.Controller {
  public class DisableChildrenOnInactiveController : MonoBehaviour, IMB_Start {
    public void Start() {
      ControllerIsConnected.isConnected.subscribeWhileAlive(this, setActive);
    }

    void setActive(bool active) {
      foreach (Transform transform in this.transform) 
        transform.gameObject.SetActive(active);
    }
  }
}
