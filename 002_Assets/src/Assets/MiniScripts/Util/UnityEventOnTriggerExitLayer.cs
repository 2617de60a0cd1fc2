/*
 * Fires the code events and the UnityEvent when a collider on one of the layerMask layers leaves
 * this trigger, by default only for the first such exit.
 */
using AdvancedInspector;
using Code.events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Assets.MiniScripts.Util {
    public class UnityEventOnTriggerExitLayer : MonoBehaviour, IMB_OnTriggerExit2D {
        
        [SerializeField] private bool onlyOnce = true;
        [SerializeField] private LayerMask layerMask;
        [SerializeField, CreateDerived] private CodeEvent[] codeEvents;
        [SerializeField, FormerlySerializedAs("onTrigger")] private UnityEvent unityEvent;

        private bool triggered = false;

        public void OnTriggerExit2D(Collider2D collision) {
            // Unity sends trigger callbacks to disabled components too, so this check keeps a
            // disabled one silent.
            if (!enabled) return;
            if (unityEvent == null && !codeEvents.isSet()) return;
            if (onlyOnce && triggered) return;
            var collisionLayer = collision.gameObject.layer;
            // Shift binds tighter than &, so this tests the layer's bit in the mask: layer 8 gives
            // 256.
            if ((1 << collisionLayer & layerMask) == 0) return;
            // Set only after the layer passes, so exits on other layers don't use up the single
            // trigger.
            triggered = true;
            codeEvents.invoke();
            unityEvent?.Invoke();
        }
    }
}
