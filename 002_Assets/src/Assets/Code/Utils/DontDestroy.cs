/*
 * Keeps this object alive across scene loads from Awake onward.
 */
using UnityEngine;

namespace Assets.Code.Utils {
    class DontDestroy : MonoBehaviour {
        void Awake() {
            DontDestroyOnLoad(this);
        }
    }
}
