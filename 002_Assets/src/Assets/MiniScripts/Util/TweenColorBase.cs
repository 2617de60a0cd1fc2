/*
 * Base for fading a component's color between its current color and the serialized target color
 * over a given number of seconds, with subclasses supplying how the color is read and written.
 * StartColorTween saves the current color as originalColor and fades toward the target;
 * StartReverseColorTween fades back to that saved color, so it relies on an earlier forward tween.
 * component is fetched in Start, so neither call works before Start.
 */
using System.Collections;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;
using Color = UnityEngine.Color;

namespace Assets.MiniScripts.Util {
    internal abstract class TweenColorBase<T> : MonoBehaviour, IMB_Start {
        [SerializeField] private Color color;
        protected T component;
        protected Color originalColor;

        public abstract Color SetColor(Color color = default(Color));

        public abstract Color SetOriginalColor();

        public void StartColorTween(float seconds) {
            originalColor = SetOriginalColor();
            // SetColor with no argument writes default(Color) to the component and returns
            // originalColor; here it passes the saved start color on.
            StartCoroutine(ColorTween(seconds, SetColor()));
        }

        public void StartReverseColorTween(float seconds) {
            StartCoroutine(ColorTween(seconds, SetColor(), true));
        }

        private IEnumerator ColorTween(float seconds, Color color, bool reverse = false) {

            foreach (Percentage p in new CoroutineInterval(seconds.seconds())) {
                // At p.value 0 Lerp yields its second argument and at 1 its first.
                SetColor(reverse ? Color.Lerp(color, this.color, 1f - p.value)
                    : Color.Lerp(this.color, color, 1f - p.value));
                yield return null;
            }

            // Pins the exact end color after the loop.
            SetColor(reverse ? originalColor : this.color);
        }

        public void Start() {
            component = gameObject.GetComponent<T>();
        }
    }
}
