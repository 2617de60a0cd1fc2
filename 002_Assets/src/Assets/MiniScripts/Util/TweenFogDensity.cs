/*
 * Fades the global RenderSettings.fogDensity between a stored starting value and the serialized
 * density over a given number of seconds. StartTween refreshes the starting value from the current
 * fog before fading to density; StartReverseTween fades back to the value last stored, from Start
 * or the last StartTween.
 */
using System.Collections;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;

namespace Assets.MiniScripts.Util {
    internal class TweenFogDensity : MonoBehaviour, IMB_Start {
        [SerializeField] private float density;

        private float startingValue;

        public void Start() {
            UpdateStartingValue();
        }

        public void StartTween(float seconds) {
            UpdateStartingValue();

            StartCoroutine(Tween(seconds));
        }

        public void StartReverseTween(float seconds) {
            StartCoroutine(Tween(seconds, true));
        }

        private IEnumerator Tween(float seconds, bool reverse = false) {

            foreach (Percentage p in new CoroutineInterval(seconds.seconds())) {
                // At p.value 0 Lerp yields its second argument and at 1 its first.
                RenderSettings.fogDensity = reverse ? Mathf.Lerp(startingValue, density, 1f - p.value)
                    : Mathf.Lerp(density, startingValue, 1f - p.value);
                yield return null;
            }

            // Pins the exact end value: from 0.01 toward density 0.05, the forward tween ends at
            // 0.05 and the reverse at 0.01.
            RenderSettings.fogDensity = reverse ? startingValue : density;

        }

        private void UpdateStartingValue() {
            startingValue = RenderSettings.fogDensity;
        }
    }
}
