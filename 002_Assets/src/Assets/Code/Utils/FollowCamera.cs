/*
 * Each frame, copies the main camera's position onto the chosen axes, shifted by offset, and
 * optionally copies its rotation too.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Utils {
    public class FollowCamera : MonoBehaviour, IMB_Update {
        Transform cameraTransform;
        public bool x, y, z, rotation;
        public Vector3 offset;

        public void Update() {
            // The camera transform is found once and kept, and frames with no main camera are
            // skipped.
            if (cameraTransform == null) {
                if(Camera.main == null) return;
                cameraTransform = Camera.main.transform;
            }

            var po = transform.position;
            var pc = cameraTransform.position;
            // Example: camera x 10 with offset.x -2 puts this object at x 8.
            if (x) po.x = pc.x + offset.x;
            if (y) po.y = pc.y + offset.y;
            if (z) po.z = pc.z + offset.z;
            transform.position = po;

            if (rotation) {
                transform.rotation = cameraTransform.rotation;
            }
        }
    }
}
