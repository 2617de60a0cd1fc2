/*
 * Gives the body an impulse each time the component is enabled and, when repeatEveryXSeconds is
 * positive, repeats it on that interval.
 */
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

namespace Assets.Code.Utils {
    [RequireComponent(typeof(Rigidbody2D))]
    public class ForceOnEnable : MonoBehaviour {
        [SerializeField] Vector2 movement = Vector2.right;
        [SerializeField] float repeatEveryXSeconds = 0;
        
        Rigidbody2D body;

        void Awake() {
            body = GetComponent<Rigidbody2D>();
        }

        void OnEnable() {
            body.AddForce(movement, ForceMode2D.Impulse);
            if(repeatEveryXSeconds > 0) ASync.EveryXSeconds(repeatEveryXSeconds, this, () => {
                body.AddForce(movement, ForceMode2D.Impulse);
                // Returning enabled lets ASync.EveryXSeconds see, after each push, whether the
                // component is still enabled.
                return enabled;
            });
        }
    }
}
