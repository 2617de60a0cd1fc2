/*
 * Moves this object toward moveTo each Update in one of three modes and fires afterReached and the
 * code events once it is within bounds on every axis. Time mode interpolates from the position
 * captured in OnEnable and arrives after time seconds; deceleration mode starts at startingSpeed
 * and slows by deceleration each frame; the default mode grows the speed by speed/accelaration
 * each frame. Both speed modes floor the speed at minimumSpeed.
 */
using AdvancedInspector;
using Code.events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Assets.MiniScripts.MagicForfest {
	public class MoveTowardsAnimation : MonoBehaviour, IMB_OnEnable, IMB_Update {
		[SerializeField]
		private Transform moveTo;
        [SerializeField] 
        private float bounds = 2f;
		[SerializeField]
		private bool onlyOnce = true;
        [SerializeField, CreateDerived]
        private CodeEvent[] codeEvent;
        [SerializeField]
		private UnityEvent afterReached;
		[SerializeField]
		private bool useTime = false;
		[SerializeField, Inspect(nameof(DontUseTime))]
		private bool useDeceleration = false;
		[SerializeField, Inspect(nameof(DontUseTimeAndDecelarate))]
		private float speed;
		[SerializeField, Inspect(nameof(DontUseTimeAndDecelarate))]
		[Range(0.1f, 10000f)][Help(HelpType.info, "Lower accelarate value = faster movement\nHigher accelarate value = slower movement")]
		private float accelaration;
		[SerializeField, Inspect(nameof(Deceleration))]
		private float minimumSpeed;
		[SerializeField, Inspect(nameof(Deceleration))]
		private float startingSpeed;
		[SerializeField, Inspect(nameof(Deceleration))]
		[Range(0.0001f, 100f)]
		private float deceleration;
		[SerializeField, Inspect(nameof(UseTime))]
		private float time = 0f;
		private float curTime = 0f;
		private float spd = 0f;

		private bool happened;
		private bool invoked;
		private Vector3 start;

		public void OnEnable() {
			if (useDeceleration) spd = startingSpeed;
			start = gameObject.transform.position;
			curTime = 0f;
			// The time and deceleration modes ignore accelaration; the accelerating mode divides by it.
			if (accelaration == 0f && !useTime && !useDeceleration)
				Debug.LogError("Accelaration of " + gameObject.name + " can't be 0");
		}

		public void Update() {
			// happened is set only when onlyOnce is on; after the first arrival the component then
			// does nothing.
			if (happened) return;
			if (moveTo != null)
				if (InBounds(bounds) || curTime > time) {
					if (onlyOnce)
						happened = true;
					// With onlyOnce off, invoked keeps the events from firing every frame while
					// the object sits in bounds; it is cleared only when a movement branch runs
					// again.
					if (invoked) 
						return;
					afterReached?.Invoke();
                    codeEvent.invoke();
                    invoked = true;
				}
				else {
					if (useTime) {
						invoked = false;
						// With time 2 and curTime 0.5, each axis sits a quarter of the way from
						// start to moveTo; Delta caps curTime at time, so the last step lands on
						// the target.
						curTime += Time.deltaTime;
						gameObject.transform.position = new Vector3(
							Delta(moveTo.position.x, start.x) + start.x,
							Delta(moveTo.position.y, start.y) + start.y,
							Delta(moveTo.position.z, start.z) + start.z);
					}
					else {
						// The default mode divides by accelaration, so a zero value stops movement
						// here after OnEnable has logged the error.
						if (accelaration == 0f && !useDeceleration) return;
						invoked = false;
						// A per-frame change, not per-second: speed 10 with accelaration 5 adds 2
						// each frame; deceleration 0.5 from startingSpeed 8 gives 7.5, then 7,
						// down to minimumSpeed.
						spd += useDeceleration ? -1f * deceleration  : speed / accelaration;
						if (spd <= minimumSpeed) 
							spd = minimumSpeed;
						gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, moveTo.position,
						(spd) * Time.deltaTime);
					}
				}
		}

		/// <summary>
		/// Part of the start-to-end distance covered after curTime seconds, at most all of it.
		/// </summary>
		private float Delta(float end, float start) {
			return ((end - start) * Mathf.Min(curTime, time)) / time;
		}

		/// <summary>
		/// Axis-aligned box test, inclusive at the edges: with bounds 2 and target x 10, any x from
		/// 8 to 12 passes, and likewise for y and z.
		/// </summary>
		private bool InBounds(float bounds) {
			if (InBoundsPoint(bounds, gameObject.transform.position.x, moveTo.position.x) &&
				InBoundsPoint(bounds, gameObject.transform.position.y, moveTo.position.y) &&
				InBoundsPoint(bounds, gameObject.transform.position.z, moveTo.position.z))
				return true;
			return false;
		}

		private bool InBoundsPoint(float bounds, float point, float moveToPoint) {
			if (point < moveToPoint - bounds || point > moveToPoint + bounds)
				return false;
			return true;
		}

		private bool Deceleration() {
			return useDeceleration && !useTime;
		}

		private bool DontUseTime() {
			return !useTime;
		}

		private bool DontUseTimeAndDecelarate() {
			return !useTime && !useDeceleration;
		}

		private bool UseTime() {
			return useTime;
		}
	}
}
