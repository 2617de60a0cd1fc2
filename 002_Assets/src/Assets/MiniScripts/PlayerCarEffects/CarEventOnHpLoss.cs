/*
 * Fires the code events when the reported HP drops below the previous report, except at values
 * listed in notOnHp.
 */
using System.Linq;
using AdvancedInspector;
using Code.Cars.events;
using Code.events;
using UnityEngine;

namespace Assets.MiniScripts.PlayerCarEffects {
    internal class CarEventOnHpLoss : CarEventOnHpChange {
        [SerializeField] private int[] notOnHp;
        [SerializeField] [CreateDerived] private CodeEvent[] events;

        private uint lastHp = 0;

        public override void onHpChanged(uint newHp) {
            // lastHp starts at 0 and a uint can't be lower, so the first report only sets the
            // baseline.
            if (newHp < lastHp && !notOnHp.Contains((int) newHp)) events.invoke();

            lastHp = newHp;
        }
    }
}
