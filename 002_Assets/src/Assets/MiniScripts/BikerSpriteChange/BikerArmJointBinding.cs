/*
 * Marks the biker's arm joint object; GetJoint looks up and returns the HingeJoint2D on this same
 * object on every call.
 */
using UnityEngine;

namespace Assets.MiniScripts.BikerSpriteChange {
    internal class BikerArmJointBinding : MonoBehaviour {

        public HingeJoint2D GetJoint() => GetComponent<HingeJoint2D>();
    }
}
