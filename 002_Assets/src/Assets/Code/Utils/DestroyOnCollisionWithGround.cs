/*
 * On touching the terrain layer, waits delay, shows a smoke effect at the object's position and
 * destroys it, and each terrain contact schedules its own delayed call.
 */
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

namespace Assets.Code.Utils {
    class DestroyOnCollisionWithGround : MonoBehaviour {
        public float delay = 1;
        void OnCollisionEnter2D(Collision2D collision) {
            if (collision.gameObject.layer == SRLayers.Terrain)
                gameObject.WithDelayFixedUpdate(delay, () => {
                    WaterSplash.smoke(transform.position);
                    Destroy(gameObject);
                });
        }
    }
}
