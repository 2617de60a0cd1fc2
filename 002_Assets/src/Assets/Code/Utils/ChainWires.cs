/*
 * Stretches wire transforms between points on previousObject and points on this object. It runs
 * once at Start and again on demand from the inspector. Each Data entry names a wire, a point in
 * this object's local space and a point in previousObject's local space.
 */
using System;
using AdvancedInspector;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.Utils {
    [AdvancedInspector]
    public class ChainWires : MonoBehaviour {
        [Expandable]
        public Transform previousObject;
        public Data[] wires;

        void Start() {
            align();
        }

        [Inspect]
        void align() {
            if (previousObject == null) return;
            foreach (var d in wires) {
                var prevPos = previousObject.TransformPoint(d.otherPosition);
                var curPos = transform.TransformPoint(d.position);
                var avg = prevPos + (curPos - prevPos) * .5f;
                d.wire.position = avg;
                // LookRotation aims local z along the gap, and the -90 degree turn about y moves
                // that onto local x, so x is the stretch axis.
                d.wire.rotation = Quaternion.LookRotation(curPos - prevPos) * Quaternion.Euler(0, -90, 0);
                var scale = d.wire.localScale;
                // Example: points 4 apart with scaleX 0.5 give scale.x 2, with y and z scale kept.
                scale.x = d.scaleX * (curPos - prevPos).magnitude;
                d.wire.localScale = scale;
            }
        }

        [Serializable]
        public class Data {
            [Expandable]
            public Transform wire;
            public Vector3 position;
            public Vector3 otherPosition;
            public float scaleX;
        }
    }
}
