/*
 * On Awake, spawns a copy of toInstantiate as a sibling of this object with the same local
 * position, rotation and scale.
 */
using UnityEngine;

namespace Assets.Code.Utils {
    public class InstantiateOnAwake : MonoBehaviour {
        public GameObject toInstantiate;

        void Awake() {
            var a = Instantiate(toInstantiate);
            a.transform.parent = transform.parent;
            a.transform.localPosition = transform.localPosition;
            a.transform.localRotation = transform.localRotation;
            a.transform.localScale = transform.localScale;
        }
    }
}
