/*
 * Shows one of two optional objects depending on an enabled flag, and exposes UI clicks on this
 * object as an observable.
 */
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.Bindings
{
  public class ToggleBinding : MonoBehaviour
  {
    [Header("Optional")]
    public GameObject whenEnabled;
    [Header("Optional")]
    public GameObject whenDisabled;

    public void setEnabled(bool enabled)
    {
      // Either object may be left unassigned; the Unity null checks skip it.
      if (whenEnabled)
      {
        whenEnabled.SetActive(enabled);
      }
      if (whenDisabled)
      {
        whenDisabled.SetActive(!enabled);
      }
    }

    public IObservable<Unit> uiClick
    {
      get { return gameObject.uiClick(); }
    }
  }
}
