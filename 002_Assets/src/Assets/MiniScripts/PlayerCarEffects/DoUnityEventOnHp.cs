/*
 * Invokes evt on each HP report equal to onHp, repeats included; int and uint compare as long, so
 * a negative onHp never matches.
 */
using Code.Cars.events;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.MiniScripts.PlayerCarEffects {
    internal class DoUnityEventOnHp : CarEventOnHpChange {
        [SerializeField] private int onHp;
        [SerializeField] private UnityEvent evt;
        public override void onHpChanged(uint newHp) {
            if (onHp == newHp) evt?.Invoke();
        }
    }
}
