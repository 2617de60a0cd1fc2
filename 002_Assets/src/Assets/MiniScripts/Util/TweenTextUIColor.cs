/*
 * Applies the shared color tween to this object's UI Text: SetColor writes the text color and
 * returns the saved originalColor, and SetOriginalColor reads the current color.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.MiniScripts.Util {
    [RequireComponent(typeof(Text))]
    internal class TweenTextUIColor : TweenColorBase<Text> {

        public override Color SetColor(Color color = default(Color)) {
            component.color = color;
            return originalColor;
        }

        public override Color SetOriginalColor() {
            return component.color;
        }
    }
}
