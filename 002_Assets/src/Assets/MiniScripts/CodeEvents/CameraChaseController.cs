/*
 * Computes a camera position for a three-state chase. chase switches to Chasing toward a target,
 * resetChase starts a timed return, and getCameraPos, called by the owner each frame, moves the
 * camera through these states and drops back to None when the return completes. In None it returns
 * Vector3.zero, so callers must check state before using the result.
 */
using UnityEngine;

namespace Assets.MiniScripts.CodeEvents {
    public class CameraChaseController {
        public enum ChaseState : byte {
            None,
            Chasing,
            Returning,
        }

        public ChaseState state { get; private set; } = ChaseState.None;

        private Transform target;
        private float chaseDuration;
        private float zoom;
        private float resetDuration;
        private float resetStartTime;
        private Vector3 resetStartPos;
        /// <summary>
        /// Velocity carried between SmoothDamp calls; resetChase zeroes it so a later chase starts
        /// from rest.
        /// </summary>
        private Vector3 cameraChaseVelocity;

        public void chase(Transform target, float chaseDuration, float zoom) {
            this.chaseDuration = chaseDuration;
            this.target = target;
            this.zoom = zoom;
            this.state = ChaseState.Chasing;
        }

        public void resetChase(float duration, Vector3 resetStartPos) {
            // Only a running chase can be reset; in None or Returning the call does nothing.
            if (state != ChaseState.Chasing) return;
            this.resetStartPos = resetStartPos;
            resetDuration = duration;
            resetStartTime = Time.unscaledTime;
            state = ChaseState.Returning;
            cameraChaseVelocity = Vector3.zero;
        }
        
        public Vector3 getCameraPos(Vector3 currentCameraPos, Vector3 playerCamPos) {
            var newPosition = Vector3.zero;
            if (state == ChaseState.Chasing) {
				Vector3 chasePos = new Vector3(target.transform.position.x, target.transform.position.y, zoom);
				// chaseDuration is SmoothDamp's smooth time, roughly how long the camera takes to
				// catch up; SmoothDamp steps with scaled Time.deltaTime, unlike the return below.
				newPosition = Vector3.SmoothDamp(currentCameraPos, chasePos, ref cameraChaseVelocity,
					chaseDuration);
            } else if (state == ChaseState.Returning) {
                // Unscaled time keeps the return independent of Time.timeScale; with duration 2
                // and 1 second elapsed, percent is 0.5 and the camera is halfway; Lerp clamps
                // values above 1 to playerCamPos.
                var percent = (Time.unscaledTime - resetStartTime)/resetDuration;
                newPosition = Vector3.Lerp(resetStartPos, playerCamPos, percent);
                if (percent >= 1) {
                    state = ChaseState.None;
                }
            }

            return newPosition;
        }
    }
}
