/*
 * A fire that burns down as it takes damage: hp starts at lifeTime, and each takeDamage call
 * lowers hp and scales every child particle emission between a tenth of its starting rate and the
 * full rate. Once hp reaches zero it fires fireExtinguished once, turns off its trigger colliders
 * so cannons let it go, stops its looping sound and plays the extinguish sound. Later calls do
 * nothing.
 */
using System.Linq;
using Assets.Code.Sounds;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Firefighters {
  class FirefighterFire : MonoBehaviour {
    public UnityEvent fireExtinguished;

    /// <summary>
    /// Starting hp, counted in seconds of spraying by a cannon.
    /// </summary>
    public float lifeTime = 2f;
    private float hp;

    private bool finished = false;

    /// <summary>
    /// Remembers each child system's emission and its rate curve beside the rate it started with,
    /// so later rates are scaled from the original and not from an already lowered one.
    /// </summary>
    private class ParticleData {
      public ParticleSystem.EmissionModule em;
      public ParticleSystem.MinMaxCurve rate;
      public float startRate;

      public ParticleData(ParticleSystem.EmissionModule em, ParticleSystem.MinMaxCurve rate, float startRate) {
        this.em = em;
        this.rate = rate;
        this.startRate = startRate;
      }
    }

    private ParticleData[] particles;
    private ContinuousSoundPlayer sound;
    public SoundInfo extinguishedSound;

    internal void Awake() {
      particles = GetComponentsInChildren<ParticleSystem>().Select(ps => {
        var em = ps.emission;
        var rate = em.rate;
        var curMax = rate.constantMax;

        return new ParticleData(em, rate, curMax);
      }).ToArray();

      // The tag is what the cannon's trigger filter accepts, so any object given this component
      // becomes a target.
      gameObject.tag = "fire";

      this.hp = this.lifeTime;
    }

    internal void Start() {
      sound = GetComponent<ContinuousSoundPlayer>();
      if (sound) sound.play();
    }

    public void takeDamage(float ammount) {
      // Guards against firing the event and sounds a second time when overlapping damage arrives
      // after hp hit zero.
      if (finished) return;

      hp -= ammount;

      if (hp <= 0f) {
        finished = true;
        if (fireExtinguished != null) {
          fireExtinguished.Invoke();
        }

        // Only trigger colliders are disabled; solid colliders keep working.
        foreach (Collider2D collider in GetComponents<Collider2D>()) {
          if (collider.isTrigger) collider.enabled = false;
        }

        if (sound) sound.stop();
        if (extinguishedSound) extinguishedSound.play();
      }

      for (int i = 0; i < particles.Length; i++) {
        var p = particles[i];

        // hp / lifeTime is the share left: with startRate 100, lifeTime 2 and hp 1, the rate is
        // Lerp(10, 100, 0.5) = 55.
        float rate = Mathf.Lerp(p.startRate * 0.1f, p.startRate, hp / lifeTime);
        if (hp <= 0f) {
          rate = 0f;
        }

        // The rate curve is a struct, so it is changed on the stored copy and then written back
        // through the emission module.
        p.rate.constantMax = rate;
        p.em.rate = p.rate;
      }
    }
  }
}
