/*
 * On its event, plays the assigned particle system when ShouldStart is true and stops it
 * otherwise.
 */
using UnityEngine;

public class ParticleSystemStartStop : Code.events.CodeEvent
{
	public ParticleSystem ParticleSystem = null;
	public bool ShouldStart = false;

	public override void onEvent()
	{
		if (ShouldStart)
		{
			ParticleSystem.Play();
		}
		else
		{
			ParticleSystem.Stop();
		}
	}
}
