/*
 * Applies the shared color tween to this object's SpriteRenderer: SetColor writes the renderer
 * color and returns the saved originalColor, and SetOriginalColor reads the current color.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.MiniScripts.Util {
    [RequireComponent(typeof(SpriteRenderer))]
    internal class TweenColor : TweenColorBase<SpriteRenderer> {

        public override Color SetColor(Color color = default(Color)) {
            component.color = color;
            return originalColor;
        }

        public override Color SetOriginalColor() {
            return component.color;
        }
    }
}
