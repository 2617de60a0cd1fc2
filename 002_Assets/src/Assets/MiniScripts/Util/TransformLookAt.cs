/*
 * Each frame turns lookingObject toward either the fixed lookAt transform or a car body from
 * PlayScreen.carInstance, chosen by targetType; ChangeTarget swaps the fixed target at runtime.
 */
using AdvancedInspector;
using Assets.Code;
using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.MiniScripts.Util {
    internal class TransformLookAt : MonoBehaviour, IMB_Update {
        public enum TargetType {
            Transform = 0,
            Player = 1
        }

        [SerializeField] private TargetType targetType;
        [SerializeField, NotNull] private Transform lookingObject;

        [SerializeField, Inspect(nameof(TargetTypeCheck))]
        private Transform lookAt;

        public void Update() {
            // Runs once per car, so with several cars the last one wins; with no cars nothing
            // turns, even in Transform mode.
            foreach (BaseCar car in PlayScreen.carInstance) {
                Transform transformToLook = TargetTypeCheck() ? lookAt : car.body.transform;
                lookingObject.LookAt(transformToLook);
            }
        }

        public void ChangeTarget(Transform target) {
            lookAt = target;
        }

        private bool TargetTypeCheck() => targetType == TargetType.Transform;
    }
}
