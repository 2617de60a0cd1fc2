/*
 * When the object is destroyed, runs the code events first and then the UnityEvent, each skipped
 * when its field is null.
 */
using AdvancedInspector;
using Code.events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.MiniScripts.Util {
    internal class UnityEventOnDestroy : MonoBehaviour, IMB_OnDestroy {
        [SerializeField]
        [CreateDerived]
        private CodeEvent[] codeEvents;
        [SerializeField] private UnityEvent unityEvent;

        public void OnDestroy() {
            codeEvents?.invoke();
            unityEvent?.Invoke();
        }
    }
}
