/*
 * Scales a UI element uniformly so that it grows and shrinks with one dimension of its own rect,
 * relative to a reference size that an inspector method can capture from the current layout.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using AdvancedInspector;

namespace UnityEngine.UI
{
    [AdvancedInspector.AdvancedInspector(true)]
	[RequireComponent(typeof(RectTransform))]
	public class UIScaleOnChage : UIBehaviour
    {
        public float target = 1;
        public enum Type
        {
            ON_WIDTH,
            ON_HEIGHT
        }

        public Type constraintType;

        RectTransform rt;

        [Inspect]
        private void calculateTarget()
        {
            RectTransform rt = GetComponent<RectTransform>();
            if(constraintType == Type.ON_WIDTH)
            {
                target = rt.rect.width;
            }
            else
            {
                target = rt.rect.height;
            }
        }

        protected override void OnRectTransformDimensionsChange()
        {
            if(rt == null)
            {
                rt = GetComponent<RectTransform>();
            }
            float scale;
            // Example: a target of 200 and a current width of 300 give a scale of 1.5 on all three
            // axes; the rect is measured in local space, so the new scale does not change the
            // width read here.
            if(constraintType == Type.ON_WIDTH)
            {
                scale = rt.rect.width / target;
            }
            else
            {
                scale = rt.rect.height / target;
            }
            this.transform.localScale = Vector3.one * scale;
        }
    }
}
