/*
 * Popup that offers free coins for watching an ad. It exposes its close and watch-ad click
 * forwarders and hides itself when closed.
 */
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.LevelFinish {
  public class FreeCoinsPopup : MonoBehaviour, IMB_Start {
    [SerializeField, NotNull] private UIClickForwarder _close;
    [SerializeField, NotNull] private UIClickForwarder _watchAd;
    public UIClickForwarder watchAd => _watchAd;
    public UIClickForwarder closeButton => _close;
    /// <summary>
    /// In Start the popup subscribes its own hide to close clicks, and other listeners on
    /// closeButton still receive the click.
    /// </summary>
    public void Start() => _close.onClick.subscribe(_ => gameObject.SetActive(false));
  }
}
