/*
 * Plays the inherited sound at the entering collider's position when that collider is on the Body
 * layer. With onlyOnce set, only the first such entry plays.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Logger;
using JetBrains.Annotations;
using UnityEngine;
using Code.events;
using UnityEngine.Serialization;

namespace Assets.Code.Sounds {
  class SoundEffectOnTrigger : SoundEffectPlayer, IMB_OnTriggerEnter2D
  {
    public bool onlyOnce = false;

    bool triggered;

    public void OnTriggerEnter2D(Collider2D collision) {
      if (onlyOnce && triggered) return;

      if (collision.gameObject.layer == SRLayers.Body) {
        triggered = true;
        playAtPosition(collision.transform.position);
      }
    }
  }
}
