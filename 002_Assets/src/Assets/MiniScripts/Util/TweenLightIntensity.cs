/*
 * Fades this object's Light intensity between the value it had in Awake and the serialized
 * intensity over a given number of seconds, forward with StartTween and back with
 * StartReverseTween.
 */
using System.Collections;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;

namespace Assets.MiniScripts.Util {
    [RequireComponent(typeof(Light))]
    internal class TweenLightIntensity : MonoBehaviour, IMB_Awake {
        [SerializeField] private float intensity;
        private Light light;
        private float startingIntensity;

        public void Awake() {
            light = gameObject.GetComponent<Light>();
            // Captured only here, so later intensity changes don't move the reverse tween's end
            // point.
            startingIntensity = light.intensity;
        }

        public void StartTween(float seconds) {
            StartCoroutine(Tween(seconds));
        }

        public void StartReverseTween(float seconds) {
            StartCoroutine(Tween(seconds, true));
        }

        private IEnumerator Tween(float seconds, bool reverse = false) {

            foreach (Percentage p in new CoroutineInterval(seconds.seconds())) {
                // At p.value 0 Lerp yields its second argument and at 1 its first.
                light.intensity = reverse ? Mathf.Lerp(startingIntensity, intensity, 1f - p.value)
                    : Mathf.Lerp(intensity, startingIntensity, 1f - p.value);
                yield return null;
            }

            // Pins the exact end value after the loop.
            light.intensity = reverse ? startingIntensity : intensity;
        }
    }
}
