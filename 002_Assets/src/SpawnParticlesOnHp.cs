/*
 * When the car's HP changes, plays the particles while HP is strictly below EnabledBelowHP and
 * stops them otherwise. With the default of 0 they never play.
 */
using UnityEngine;

public class SpawnParticlesOnHp : Code.Cars.events.CarEventOnHpChange
{
	public ParticleSystem ParticleSystem = null;
	public int EnabledBelowHP = 0;

	public override void onHpChanged(uint newHp)
	{
		if (newHp < EnabledBelowHP)
		{
			ParticleSystem.Play();
		}
		else
		{
			ParticleSystem.Stop();
		}
	}
}
