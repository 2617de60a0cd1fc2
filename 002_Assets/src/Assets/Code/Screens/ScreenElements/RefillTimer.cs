/*
 * Shows, once per second while enabled, the time until the next fuel refill, prefixed by prefix,
 * whenever fuel is below the maximum. Otherwise it shows empty text.
 */
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.ScreenElements {
  internal class RefillTimer : MonoBehaviour, IAdvancedScreenElement, IMB_Start, IMB_OnEnable {
    public string prefix;
    public Text timer;

    private AdvancedGameModel model;

    public void Start() { timer.text = ""; }

    public void OnEnable() {
      ASync.EveryXSeconds(1, this, () => {
        tick();
        return true;
      });
    }

    public void initAdvanced(AdvancedGameModel model) { this.model = model; }

    void tick() {
      // model stays null until initAdvanced runs, so ticks before that change nothing.
      if (model == null) return;
      if(model.currentFuel.value < model.maxFuel) {
        timer.gameObject.SetActive(true);
        var remainingTime = model.timeTillRefill();
        // For example, 65 seconds remaining with prefix "+" gives "+1:05", since seconds are
        // padded to two digits.
        timer.text =
          string.Format("{0}{1}:{2:D2}", prefix, remainingTime.Minutes, remainingTime.Seconds);
      }
      else timer.text = "";
    }
  }
}
