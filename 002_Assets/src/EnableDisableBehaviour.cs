/*
 * On its event, sets the assigned Behaviour's enabled flag to the Enabled value.
 */
using UnityEngine;

public class EnableDisableBehaviour : Code.events.CodeEvent
{
	public Behaviour Behaviour;
	public bool Enabled;

	public override void onEvent()
	{
		Behaviour.enabled = Enabled;
	}
}
