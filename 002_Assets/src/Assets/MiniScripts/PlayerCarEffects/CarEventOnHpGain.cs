/*
 * Fires the code events whenever the reported HP rises above the previous report, unless the new
 * value is listed in notOnHp.
 */
using System.Linq;
using AdvancedInspector;
using Code.Cars.events;
using Code.events;
using UnityEngine;

namespace Assets.MiniScripts.PlayerCarEffects {
    internal class CarEventOnHpGain : CarEventOnHpChange {
        [SerializeField] private int[] notOnHp;
        [SerializeField] [CreateDerived] private CodeEvent[] events;

        private bool firstSet = true;
        private uint lastHp = 0;

        public override void onHpChanged(uint newHp) {
            // The first report only records a baseline, so the starting HP never counts as a gain.
            if (firstSet) {
                lastHp = newHp;
                firstSet = false;
                return;
            }
            // newHp is cast to int to match the int list.
            if (newHp > lastHp && !notOnHp.Contains((int) newHp)) events.invoke();

            lastHp = newHp;
        }
    }
}
