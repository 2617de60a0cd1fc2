/*
 * Each time it is enabled, plays the particle effect and hides the renderer 0.1 seconds later,
 * timed on the fixed-update clock.
 */
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

namespace Assets.Code.Utils {
    public class ExplosiveBarrel : MonoBehaviour {
        public new Renderer renderer;
        public ParticleSystem particles;

        public void OnEnable() {
            if (particles != null) particles.Play();
            ASync.WithDelay(0.1f, () => {
                if (renderer != null) renderer.enabled = false;
            }, null, TimeScale.fixedUpdate);
        }
    }
}
