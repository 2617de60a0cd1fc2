/*
 * Drives a hinge motor toward targetAngle on each physics step. It runs at full maxSpeed when far
 * away and slows linearly inside lerpThreshold degrees.
 */
using UnityEngine;

namespace Assets.Code.Utils {
    [RequireComponent(typeof(HingeJoint2D))]
    public class JointMotorTarget : MonoBehaviour {
        public HingeJoint2D joint;
        public float targetAngle = 0;
        public float maxSpeed = 50;
        public float lerpThreshold = 20;
	
        public void Start() {
            if (joint == null) joint = GetComponent<HingeJoint2D>();
            joint.useMotor = true;
        }
	
        public void FixedUpdate() {
            var d = joint.jointAngle - targetAngle;
            // Example: angle 10, target 0, threshold 20 and maxSpeed 50 give s 0.5, which is
            // negated to -0.5, so the speed is -25.
            var s = Mathf.Clamp01(Mathf.Abs(d) / lerpThreshold);
            if (d > 0) s = -s;

            var m = joint.motor;
            m.motorSpeed = s * maxSpeed;
            joint.motor = m;
        }
    }
}
