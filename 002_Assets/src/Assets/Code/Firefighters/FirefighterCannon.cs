/*
 * Aims a water cannon at fires that touch a body's trigger and drains their hp while it sprays.
 * Until init runs, body is unset and FixedUpdate returns at once. init subscribes to the body's
 * trigger enter and exit streams, keeping a list of touching colliders tagged "fire", and starts
 * with the cannon off. refreshColliders keeps the current target while it is still in that list
 * and otherwise takes the earliest entry. Each physics step, FixedUpdate drops a destroyed or
 * disabled target, turns toward the target or a default angle and, after enableCannon(true),
 * damages the target's FirefighterFire.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Firefighters {
  class FirefighterCannon : MonoBehaviour, IMB_Start, IMB_FixedUpdate {
    public ParticleSystem waterParticles;
    public ContinuousSoundPlayer sound;
    private Rigidbody2D body;

    /// <summary>
    /// Fire colliders now inside the body's trigger, in the order they entered; created in init.
    /// </summary>
    private List<Collider2D> activeColliders;
    public bool hasTarget { get; private set; }
    public Collider2D activeTarget { get; private set; }
    public bool cannonEnabled { get; private set; }

    private ParticleSystem.EmissionModule emission;
    private bool rotateToTarget;

    public void Start() {
      if (!sound) {
        sound = GetComponent<ContinuousSoundPlayer>();
      }
    }

    /// <summary>
    /// Triggers are watched on the given body's object, not on this one, so the cannon can sit on a
    /// child while the body's collider detects fires.
    /// </summary>
    public void init(Rigidbody2D body, bool rotateToTarget = true) {
      this.rotateToTarget = rotateToTarget;
      this.body = body;
      if (waterParticles) {
        emission = waterParticles.emission;
      }

      activeColliders = new List<Collider2D>();
      body.gameObject.EnsureComponent<TriggerEnter2D>()
        .triggerEnter
        .filter(filter)
        .subscribe(c => {
          activeColliders.Add(c);
          refreshColliders();
        });
      body.gameObject.EnsureComponent<TriggerExit2D>()
        .triggerExit
        .filter(filter)
        .subscribe(c => {
          if (activeColliders.Contains(c)) {
            activeColliders.Remove(c);
            refreshColliders();
          }
        });
      // Starts with emission, the enabled flag and the sound all off, so the owner must switch the
      // cannon on itself.
      enableCannon(false);
    }

    /// <summary>
    /// A target is replaced only once it has left the list; while it stays there, newer entries
    /// wait behind it.
    /// </summary>
    void refreshColliders() {
      if (activeTarget == null || !activeColliders.Contains(activeTarget)) {
        if (activeColliders.Contains(activeTarget)) {
          activeColliders.Remove(activeTarget);
        }

        activeTarget = null;
        hasTarget = false;
        if (activeColliders.Count > 0) {
          activeTarget = activeColliders.First();
          hasTarget = true;
        }
      }
    }

    private bool filter(Collider2D collider) {
      return collider.CompareTag("fire");
    }

    public void enableCannon(bool enable) {
      if (waterParticles) {
        emission.enabled = enable;
      }

      cannonEnabled = enable;

      if (sound) {
        if (enable) {
          sound.play();
        }
        else {
          sound.stop();
        }
      }
    }

    public void FixedUpdate() {
      if (!body) return;

      // With no target the cannon rests 10 degrees above the body's own z rotation.
      float angle = body.transform.rotation.eulerAngles.z + 10f;
      if (hasTarget) {
        // A fire turns off its trigger colliders when put out, and a destroyed object compares as
        // null, so either case drops the target and picks the next one.
        if (!activeTarget || !activeTarget.enabled) {
          if (activeColliders.Contains(activeTarget)) {
            activeColliders.Remove(activeTarget);
          }

          activeTarget = null;
          hasTarget = false;
          refreshColliders();
        }

        if (activeTarget) {
          Vector3 toTarget = activeTarget.transform.position - transform.position;

          // Raising the aim by a fifth of the distance makes the spray arc upward: a fire 10 units
          // ahead at the same height gives (10, 2), about 11.3 degrees.
          toTarget.y += toTarget.magnitude * 0.2f;
          angle = Mathf.Atan2(toTarget.y, toTarget.x) * Mathf.Rad2Deg;

          if (cannonEnabled) {
            // Damage equals the step length, so one second of spraying removes one second of the
            // fire's lifeTime.
            foreach (var fire in activeTarget.GetComponent<FirefighterFire>().opt()) {
              fire.takeDamage(Time.fixedDeltaTime);
            }
          }
        }
      }

      if (rotateToTarget) {
        // Eases toward the angle rather than snapping: with a 0.02 s step, t is 0.2, closing a
        // fifth of the remaining turn each step.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0f, 0f, angle),
          Time.fixedDeltaTime * 10f);
      }
    }
  }
}
