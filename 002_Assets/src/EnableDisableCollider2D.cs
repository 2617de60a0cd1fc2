/*
 * On its event, switches the assigned 2D collider on or off to match Enable.
 */
using UnityEngine;

public class EnableDisableCollider2D : Code.events.CodeEvent
{
    public Collider2D Collider = null;
    public bool Enable = false;

    public override void onEvent()
    {
        Collider.enabled = Enable;
    }
}
