/*
 * Applies the base constant force only while the body's speed is under speedLimit.
 */
using System.Xml.Schema;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Utils {
    [RequireComponent(typeof(Rigidbody2D))]
    public class ContinuousForceWithLimit : ContinuousForce, IMB_FixedUpdate {
        [SerializeField] float speedLimit = 20;

        public new void FixedUpdate() {
            // Squared values are compared: a limit of 20 gives 400, and velocity (12,16) also
            // gives 400, so no force is added.
            if (body.velocity.sqrMagnitude < speedLimit * speedLimit) {
                base.FixedUpdate();
            }
        }
    }
}
