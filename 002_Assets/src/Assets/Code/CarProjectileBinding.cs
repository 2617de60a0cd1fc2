/*
 * Holds inspector-set shooting settings for a car: the projectile prefab and spawn point,
 * push-back and fire force, cooldown, rate and count, particles, sound, and the code events raised
 * on shooting. It has no logic of its own.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code {
  public class CarProjectileBinding : MonoBehaviour {
    [Serializable]
    public class ShootingSound : Assets.Code.Sounds.SoundInfoOption { }

    public float pushBackForce = 10.0f;
    [NotNull]
    public ProjectileMovement projectilePrefab;

    public float fireForce = 30.0f;
    [NotNull]
    public Transform shotPosition;

    public float fireCooldown = 1.0f;

    [NotNull]
    public ParticleSystem particles;

    public float projectileShootingRate = 0.4f;
    public int projectileCount = 1;

    [NotNull]
    public ShootingSound shootingSound;

    [SerializeField, AdvancedInspector.CreateDerived]
    public global::Code.events.CodeEvent[] onShootCodeEvent;

    public bool inheritCarVelocity;
  }
}
