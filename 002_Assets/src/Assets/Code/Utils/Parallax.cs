/*
 * Shifts this object's local x by the main camera's horizontal movement times parallaxFactor,
 * after all Update calls each frame.
 */
using UnityEngine;

namespace Assets.Code.Utils {
    public class Parallax : MonoBehaviour {
        Transform cameraTransform;
        float prevX;
        public float parallaxFactor = 1;
	
        void LateUpdate()
        {
            if (cameraTransform == null) {
                var camera = Camera.main;
                if(camera == null) return;
                cameraTransform = camera.transform;
                if(cameraTransform == null) return;
                // Recording the camera x when the camera is first found makes the first shift
                // zero.
                prevX = cameraTransform.position.x;
            }
		
            var x = cameraTransform.position.x;
            var pos = transform.localPosition;
            // Example: the camera moves 2 units with factor 0.5, so the object moves 1.
            transform.localPosition = new Vector3((x - prevX) * parallaxFactor + pos.x, pos.y, pos.z);
            prevX = x;
        }
    }
}
