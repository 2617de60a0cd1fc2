/*
 * Copies a target's position on the chosen axes, and optionally its rotation, in FixedUpdate or
 * Update as type selects. The target is either the assigned transform or, in PLAYER_CAR mode, the
 * player car's body, looked up lazily.
 */
using AdvancedInspector;
using Assets.Code.Models;
using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Utils {
    [AdvancedInspector]
    public class FollowTarget : MonoBehaviour {
        public TargetType targetType = TargetType.TRANSFORM;
        public UpdateType type = UpdateType.FIXED_UPDATE;

        /// <summary>
        /// targetIsTransform is the condition given to Inspect, and it holds only in TRANSFORM
        /// mode.
        /// </summary>
        [Inspect("targetIsTransform"), Expandable]
        public Transform target;
        bool targetIsTransform => targetType == TargetType.TRANSFORM;

        public bool x, y, z, rotation;

        void follow() {
            // A destroyed target compares equal to null, so the car lookup runs again on the next
            // step.
            if (target == null) {
                if (targetType == TargetType.PLAYER_CAR) {
                    // If carInstance yields several cars the last one wins, and if it yields none,
                    // target stays null and the step is skipped.
                    foreach (var car in PlayScreen.carInstance) {
                        target = car.body.transform;
                    }
                }

                if(target == null) return;
            }

            var pt = transform.position;
            var pf = target.position;
            if (x) pt.x = pf.x;
            if (y) pt.y = pf.y;
            if (z) pt.z = pf.z;
            transform.position = pt;

            if (rotation) {
                transform.rotation = target.rotation;
            }
        }

        void FixedUpdate() {
            if (type == UpdateType.FIXED_UPDATE) {
                follow();
            }
        }

        void Update() {
            if (type == UpdateType.UPDATE) {
                follow();
            }
        }

        public enum UpdateType {
            FIXED_UPDATE, UPDATE
        }
        
        public enum TargetType {
            TRANSFORM, PLAYER_CAR
        }
    }
}
