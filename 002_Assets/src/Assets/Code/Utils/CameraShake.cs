/*
 * Writes this component's shake duration and strength onto each screen that PlayScreen.instance
 * yields.
 */
using Assets.Code.Screens;
using UnityEngine;

namespace Assets.Code.Utils {
public class CameraShake : MonoBehaviour {
  [SerializeField] float duration = 0.5f;
  [SerializeField] float strength = 0.2f;

  public void shake() {
    foreach (var screen in PlayScreen.instance) {
      screen.customShakeSeconds = duration;
      screen.customShakeMagnitude = strength;
    }
  }
}
}
