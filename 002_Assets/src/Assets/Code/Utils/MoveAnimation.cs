/*
 * Moves the object at a constant velocity along its own local axes, in Update or FixedUpdate as
 * updateOn selects.
 */
using UnityEngine;

namespace Assets.Code.Utils {
    public class MoveAnimation : MonoBehaviour {
        [SerializeField] Vector3 movement = Vector3.right;
        [SerializeField] UpdateOn updateOn = UpdateOn.UPDATE;

        public enum UpdateOn {
            UPDATE, FIXED_UPDATE
        }
        
        void Update() {
            if(updateOn == UpdateOn.UPDATE)
            transform.Translate(movement * Time.deltaTime);
        }

        void FixedUpdate() {
            if(updateOn == UpdateOn.FIXED_UPDATE)
            transform.Translate(movement * Time.fixedDeltaTime);
        }
    }
}
