/*
 * Applies the shared color tween to this object's Light: SetColor writes the light color and
 * returns the saved originalColor, and SetOriginalColor reads the current color.
 */
using UnityEngine;
using Color = UnityEngine.Color;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;


namespace Assets.MiniScripts.Util {
    [RequireComponent(typeof(Light))]
    internal class TweenDirectionalLightColor : TweenColorBase<Light> {

        public override Color SetColor(Color color = default(Color)) {
            component.color = color;
            return originalColor;
        }

        public override Color SetOriginalColor() {
            return component.color;
        }
    }
}
