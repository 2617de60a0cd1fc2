/*
 * Walks the object along the Path transforms in order, in a coroutine started on each enable,
 * moving at most step units toward the current point per frame. Reaching a point advances i; with
 * loop on, i wraps to 0 and acceleration resets, otherwise passing the last point fires onComplete
 * and the code events once and ends the coroutine.
 */
using System.Collections;
using AdvancedInspector;
using Code.events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.MiniScripts.MagicForfest {
    public class MovePathAnimation : MonoBehaviour, IMB_OnEnable {
        [SerializeField] private float speed = 2.5f;
        [SerializeField] private Transform[] Path;
        [SerializeField] private bool loop = true;
        [SerializeField] private bool accelerate;
        [SerializeField, Inspect(nameof(useAcceleration))] private float acceleration = 1f;
        [SerializeField, CreateDerived] private CodeEvent[] onCompleteCodeEvents;
        [SerializeField] private UnityEvent onComplete;

        private bool completed;

        /// <summary>
        /// Index of the next target point; OnEnable doesn't reset it, so a re-enable resumes from
        /// it.
        /// </summary>
        private int i;

        public void OnEnable() {
            StartCoroutine(Move());
        }

        private IEnumerator Move() {
            var startAcceleration = acceleration;
            // completed is never cleared, so after completion a re-enable starts a coroutine that
            // exits at once; enabled is rechecked each frame so disabling the component ends the
            // walk.
            while (!completed && enabled) {

                // Grows 1% per frame, so the speed-up depends on frame rate, for example 1.0, then
                // 1.01, then 1.0201; a loop starts each lap from the first value again.
                if (accelerate) acceleration += acceleration / 100f;
                var step = accelerate ? speed * acceleration * Time.deltaTime : speed * Time.deltaTime;
                transform.position = Vector3.MoveTowards(transform.position, Path[i].position, step);
                // Exact equality holds because MoveTowards returns the target itself once it is
                // within step.
                if (transform.position == Path[i].position) {
                    ++i;
                    if (loop)
                        if (!(i < Path.Length)) {
                            i = 0;
                            acceleration = startAcceleration;
                        }
                }

                if (!(i < Path.Length)) {
                    if (!completed) {
                        completed = true;
                        onComplete?.Invoke();
                        onCompleteCodeEvents?.invoke();
                    }
                }

                yield return null;
            }
        }

        private bool useAcceleration => accelerate;
    }
}
