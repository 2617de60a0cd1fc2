/*
 * On start, spawns one randomly chosen prefab, either as an identity-transform child of this
 * object or unparented at its world position.
 */
using UnityEngine;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Logger;

namespace Assets.Code.Utils {
	public class RandomObjectSpawner : MonoBehaviour, IMB_Start {
		public bool inheritTransform = true;
		
		[SerializeField]
		private GameObject[] prefabs;
		
		public void Start() {
			if (prefabs == null || prefabs.Length == 0) {
				Log.warn(string.Format("No prefabs set for {0} in game object '{1}'.", "RandomObjectSpawner", name), null);
				return;
			}
			// Integer Random.Range excludes its maximum: three prefabs give index 0, 1 or 2.
			var spawned = Instantiate(prefabs[Random.Range(0, prefabs.Length)]);
			if (!inheritTransform) {
				spawned.transform.parent = null;
				spawned.transform.position = gameObject.transform.position;
				return;
			}
			else {
				// Local values are reset after parenting so the child matches this transform.
				spawned.transform.parent = transform;
				spawned.transform.localPosition = Vector3.zero;
				spawned.transform.localScale = Vector3.one;
				spawned.transform.localRotation = Quaternion.identity;
			}
		}
	}
}
