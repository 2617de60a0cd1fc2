/*
 * Each frame, sets the particle system's start rotation to the negated z rotation of this object
 * in radians, so z 90 gives about -1.57.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Utils {
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticleAutoRotate : MonoBehaviour, IMB_Awake, IMB_Update {
        ParticleSystem ps;
        Transform t;

        public void Awake() {
            ps = GetComponent<ParticleSystem>();
            t = transform;
        }

        public void Update() {
            ps.startRotation = -t.rotation.eulerAngles.z * Mathf.Deg2Rad;
        }
    }
}
