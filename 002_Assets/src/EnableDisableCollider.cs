/*
 * On its event, switches the assigned 3D collider on or off to match Enable.
 */
using UnityEngine;

public class EnableDisableCollider : Code.events.CodeEvent
{
	public Collider Collider = null;
	public bool Enable = false;

	public override void onEvent()
	{
		Collider.enabled = Enable;
	}
}
