/*
 * Gives the object's Rigidbody2D a random impulse and spin each time it is enabled, drawing each
 * force axis and the torque separately between the From and To values.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;

namespace Assets.MiniScripts.MagicForfest {
	public class RandomForceOnEnable : MonoBehaviour, IMB_Awake, IMB_OnEnable, IMB_OnDrawGizmosSelected {
		[SerializeField]
		private Vector2 movementFrom;
		[SerializeField]
		private Vector2 movementTo;
		[SerializeField]
		private float torqueFrom;
		[SerializeField, Help(HelpType.info, "Must have a Rigidbody2D component to work.")]
		private float torqueTo;
		private Rigidbody2D rBody;
		private Vector3 startCord;

		public void Awake() {
			startCord = transform.position;
			rBody = gameObject.GetComponent<Rigidbody2D>();
		}

		public void OnEnable() {
			// Awake runs before the first OnEnable, so rBody is already looked up; without a
			// Rigidbody2D nothing happens.
			if (rBody == null) return;
			Vector2 mov = new Vector2(Random.Range(movementFrom.x, movementTo.x), Random.Range(movementFrom.y, movementTo.y));
			float tor = Random.Range(torqueFrom, torqueTo);
			rBody.AddForce(mov, ForceMode2D.Impulse);
			// A zero torque draw skips the AddTorque call.
			if (tor == 0) return;
			rBody.AddTorque(tor, ForceMode2D.Impulse);
		}
		
		public void OnDrawGizmosSelected() {
			
		}
	}
}
