/*
 * Fires its code events and its UnityEvent when a 2D collision comes from an object whose tag
 * equals tagMask. With onlyOnce set, only the first matching hit counts.
 */
using AdvancedInspector;
using Code.events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;
using UnityEngine.Events;

[AdvancedInspector]
public class UnityEventOnCollisionTag : MonoBehaviour, IMB_OnCollisionEnter2D {
    [SerializeField] private bool onlyOnce = true;
    [TextField(TextFieldType.Tag), SerializeField] private string tagMask;
    [CreateDerived, SerializeField] private Code.events.CodeEvent[] codeEvent;
    public UnityEvent onCollision;
    private bool triggered;

    public void OnCollisionEnter2D(Collision2D collision) {
        if (!enabled) return;
        // With no UnityEvent assigned, nothing runs, not even the code events.
        if (onCollision == null) return;
        if (onlyOnce && triggered) return;

        var tag = collision.gameObject.tag;
        if (tag != tagMask) return;

        // Set before the handlers run; it is only read when onlyOnce is true.
        triggered = true;
        codeEvent.invoke();
        onCollision?.Invoke();
    }
}
