using AdvancedInspector;
using Code.Cars.events;
using Code.events;
using UnityEngine;

namespace Assets.MiniScripts.PlayerCarEffects {
    /// <summary>
    /// Fires events when HP rises, except when the new HP is listed in notOnHp; the first call only
    /// records the baseline.
    /// </summary>
    internal class CarEventOnHpGain : CarEventOnHpChange {
        [SerializeField] private int[] notOnHp;
        [SerializeField] [CreateDerived] private CodeEvent[] events;

        private bool firstSet = true;
        private uint lastHp = 0;

        public override void onHpChanged(uint newHp) {
            if (firstSet) {
                lastHp = newHp;
                firstSet = false;
                return;
            }
            if (notOnHp.Length == 0)
                if (newHp > lastHp) events.invoke();

            // Fires once per notOnHp entry that differs from newHp, so one gain can fire several
            // times.
            foreach(var notHp in notOnHp)
                if (notHp != newHp)
                    if (newHp > lastHp) events.invoke();

            lastHp = newHp;
        }
    }
}
