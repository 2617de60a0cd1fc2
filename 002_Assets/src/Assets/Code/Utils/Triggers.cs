/*
 * Components that react when a collider on the Body layer, and for some also the Wheel layer,
 * enters a 2D trigger. One boosts the cars' speed, one makes them lose, and the others enable or
 * disable a behaviour or a GameObject. Each handler returns early while its component is disabled,
 * because Unity still delivers trigger messages to disabled behaviours. Components with a required
 * reference destroy themselves in Start when it is unassigned.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;
using Assets.Code.Screens;

namespace Assets.Code.Utils {
	public class CarBoostOnTrigger : MonoBehaviour, IMB_OnTriggerEnter2D {

		public bool onlyOnce=true;
		public float speedMultiplier=1.5f;
		public float boostDuration=2;
		bool triggered = false;

		public void OnTriggerEnter2D( Collider2D collision ) {
			if (!enabled) return;
			// triggered is set only inside the loop, so if no car is yielded, an only-once trigger
			// stays armed.
			if (onlyOnce && triggered) return;

			if (collision.gameObject.layer == SRLayers.Body) {
				foreach (var car in PlayScreen.carInstance) {
					triggered = true;
					car.speedBoost(speedMultiplier, boostDuration);
				}
			}
		}
	}

	public class DieOnTrigger : MonoBehaviour, IMB_OnTriggerEnter2D {
		public void OnTriggerEnter2D( Collider2D collision ) {
			if (!enabled) return;
			if (collision.gameObject.layer == SRLayers.Body) {
				// Reacts to the Body layer only, while the enable and disable triggers also accept
				// Wheel.
				foreach (var car in PlayScreen.instance)
					car.lose();
			}
		}
	}

    public class DisableEnableBehaviourOnTrigger : MonoBehaviour {
      public Behaviour behaviour;
      public bool enable;

      public bool logDebugStatements =false;
	    internal void Start() {
		    // Destroys only this component, not its GameObject.
		    if (behaviour == null) {
			    if (Log.isInfo) Log.info($"Behaviour not assigned: {name}");
			    Destroy(this);
			    return;
		    }
	    }

	    internal void OnTriggerEnter2D(Collider2D collision) {
		    if (!enabled) return;
		    if (logDebugStatements && Log.isDebug) Log.rdebug($"{name}: TriggerEnter2D({collision}");
		    if (behaviour == null) return;
		    if (collision.gameObject.layer == SRLayers.Body || collision.gameObject.layer == SRLayers.Wheel) {
				if(logDebugStatements && Log.isDebug) Log.rdebug($"{name}: {behaviour} enabled = {behaviour.enabled} -> {enable}");
			    // Sets rather than toggles the state, so body and wheel entering one after the
			    // other leave the same result.
			    behaviour.enabled = enable;
		    }
	    }
    }

    
	public class DisableEnableGOOnTrigger : MonoBehaviour {
		public GameObject go;
		public bool enable = false;
		internal void Start() {
			if (go == null) {
				if (Log.isInfo) Log.info($"GameObject not assigned: {name}");
				Destroy(this);
				return;
			}
		}

		internal void OnTriggerEnter2D(Collider2D collision) {
		    if (!enabled) return;
			if (collision.gameObject == null) return;
			if (collision.gameObject.layer == SRLayers.Body || collision.gameObject.layer == SRLayers.Wheel) {
				if(go != null)
					go.SetActive(enable);
			}
		}
	}

	public class EnableOnTrigger : MonoBehaviour {
		public MonoBehaviour behaviour;
		public float cooldown=1;

		/// <summary>
		/// float.MinValue lets the first qualifying entry always pass the cooldown check.
		/// </summary>
		float lastTrigger = float.MinValue;

		internal void Start() {
			if (behaviour == null) {
				if (Log.isInfo) Log.info($"Behaviour not assigned: {name}");
				Destroy(this);
				return;
			}
		}

		internal void OnTriggerEnter2D(Collider2D collision) {
		    if (!enabled) return;

			// The cooldown is checked before the layer, but lastTrigger moves only on a Body or
			// Wheel entry. With cooldown 1, entries at 5.0 and 5.6 seconds fire once, and one at
			// 6.1 fires again.
			if (Time.time - lastTrigger < cooldown) return;
		    if (collision.gameObject.layer == SRLayers.Body || collision.gameObject.layer == SRLayers.Wheel) {
			    lastTrigger = Time.time;

			    // Enables every MonoBehaviour on the referenced behaviour's GameObject, not only
			    // the referenced one.
			    var comps = behaviour.GetComponents<MonoBehaviour>();
			    foreach(var b in comps) {
			      b.enabled = true;
			    }
		    }
	    }
    }
}
