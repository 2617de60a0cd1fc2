/*
 * Button showing whether a rewarded ad can be watched, with a countdown to the next one. The
 * nested Init wires it up. Every time the component is enabled, Init starts a once-per-second
 * callback that writes the countdown as minutes:seconds and switches between the active and
 * inactive visuals using adAvailable. Init also exposes the button's clicks and offers activation
 * and scale animations.
 */
using System;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.LevelFinish {
  using com.beltelor.LORVARELLib.Reactive;

  public class WatchIncentivizedAdButton : MonoBehaviour, IMB_OnEnable {
    [SerializeField, NotNull] private GameObject active;
    [SerializeField, NotNull] private GameObject inactive;
    [SerializeField, NotNull] private Text countDown;
    /// <summary>
    /// Raised from OnEnable; only Init subscribes, so the countdown runs only for buttons wrapped
    /// by an Init.
    /// </summary>
    private event Action onEnable;
    public void OnEnable() => onEnable?.Invoke();

    private void setIncentivizedActive(bool isAvailable) {
      active.SetActive(isAvailable);
      inactive.SetActive(!isAvailable);
    }
    
    public class Init {
      private readonly WatchIncentivizedAdButton backing;
      public readonly IObservable<Unit> uiClick;

      public Init(WatchIncentivizedAdButton backing, Fn<bool> adAvailable, Fn<TimeSpan> timeToNextAd) {
        this.backing = backing;
        // The handler is added once per Init, and each later OnEnable starts a fresh per-second
        // callback bound to this component.
        backing.onEnable += () => ASync.EveryXSeconds(1f, backing, () => {
                                                              var timeToNextAdSpan = timeToNextAd();
                                                              backing.countDown.text =
                                                                $"{timeToNextAdSpan.Minutes:00}:{timeToNextAdSpan.Seconds:00}";
                                                              backing.setIncentivizedActive(adAvailable());
                                                              return backing.enabled;
                                                            });
        uiClick = backing.gameObject.uiClick();
      }

      public void setActive(bool active) => backing.gameObject.SetActive(active);

      public void animateIn() {
        // The scale is reset to zero first, so the bounce always starts from hidden even if an
        // earlier tween left it part-way.
        backing.transform.localScale = Vector3.zero;
        backing.transform.DOScale(Vector3.one, .5f).SetEase(Ease.OutBounce).Play();
      }
      
      public void animateOut() {
        // It starts from full size so the shrink runs its full half second.
        backing.transform.localScale = Vector3.one;
        backing.transform.DOScale(Vector3.zero, .5f).SetEase(Ease.InOutQuad).Play();
      }
    }
  }
}
