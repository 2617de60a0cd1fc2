/*
 * Keeps a RectTransform at a fixed width-to-height ratio: whenever its size changes, it rewrites
 * one side from the other, and an inspector method can capture the current shape as the ratio.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using AdvancedInspector;

namespace UnityEngine.UI
{
    [AdvancedInspector.AdvancedInspector(true)]
	[RequireComponent(typeof(RectTransform))]
	public class UIKeepAspect : UIBehaviour
    {
        public float ratio = 1;
        public enum Type
        {
            RESIZE_WIDTH,
            RESIZE_HEIGHT,
        }
        
        public Type resizeType;
        RectTransform rt;

        [Inspect]
        private void calculateRatio()
        {
            RectTransform rt = GetComponent<RectTransform>();
            // Example: a 300 by 150 rect stores ratio 2, so later a width of 300 gives a height of
            // 150.
            ratio = rt.rect.width / rt.rect.height;
        }
        
        protected override void OnRectTransformDimensionsChange()
        {
            if(rt == null)
            {
                rt = GetComponent<RectTransform>();
            }
            // Starting from sizeDelta keeps the untouched axis as it is; sizeDelta equals the size
            // only when the anchors meet at one point.
            Vector2 newSize = rt.sizeDelta;
            if(resizeType == Type.RESIZE_HEIGHT)
            {
                newSize.y = rt.rect.width / ratio;
            }
            else if(resizeType == Type.RESIZE_WIDTH)
            {
                newSize.x = rt.rect.height * ratio;
            }
            rt.sizeDelta = newSize;
        }
    }
}
