/*
 * Emits particles where a wheel touches matching ground. In Start, a subclass supplies the
 * particle system and its rotating inner transform, and the component subscribes to collisions on
 * the wheel's object. Each matching collision records its first contact point and sets a flag. The
 * next FixedUpdate consumes that flag: it places and orients the particles at the contact, scales
 * emission and start speed by the wheel's joint speed, then clears the flag.
 */
using AdvancedInspector;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars {
  abstract class WheelParticlesBase : MonoBehaviour, IMB_Start, IMB_FixedUpdate {
    public struct WheelParticles {
      public readonly ParticleSystem system;
      /** Particle rotating mechanism */
      public readonly Transform inner;

      public WheelParticles(ParticleSystem system, Transform inner) {
        this.system = system;
        this.inner = inner;
      }
    }

    [NotNull, SerializeField] HingeJoint2D wheelJoint;
    public LayerMask layerMask;
    public float emmisionRate = 1;
    public float speedRate = 1;
    public bool _withTag;
    bool withTag => _withTag;
    [SerializeField] [Inspect(nameof(withTag)), TextField(TextFieldType.Tag)]
    string tagMask;
    public Vector3 rotationForward;
    public Vector3 rotationBack;
    public Vector3 posForward;
    public Vector3 posBack;
    [SerializeField, NotNull] Transform particlesParent;
    /// <summary>
    /// Valid only after Start found particles. Otherwise the component is disabled.
    /// </summary>
    WheelParticles particles;
    ParticleSystem.EmissionModule emission;
    bool emitParticles;
    ContactPoint2D contact;

    protected abstract Option<WheelParticles> getWheelParticlesOpt();

    public void Start() {
      var wheelParticlesOpt = getWheelParticlesOpt();
      if (wheelParticlesOpt.isDefined) {
        particles = wheelParticlesOpt.get;
        // EnsureComponent adds the collision observer if the wheel object lacks one. Both enter
        // and stay contacts reach onCollision.
        wheelJoint.gameObject.EnsureComponent<Collision2DObs>().collisionEnterStay.subscribe(onCollision);
        emission = particles.system.emission;
      }
      else {
        if (Log.isError) Log.error($"{nameof(wheelParticlesOpt)} is None on {name}!", this);
        // Disabling stops FixedUpdate, so the unset particles are never touched.
        enabled = false;
      }
    }

    void onCollision(Collision2D col) {
      // Shift binds tighter than &, so layer 8 tests bit 256 against the mask. The tag check
      // applies only when _withTag is set.
      if ((1 << col.gameObject.layer & layerMask.value) == 0 || (withTag && !col.gameObject.CompareTag(tagMask)))
        return;

      // Only the first contact is kept, and a later collision before the next physics step
      // overwrites it.
      contact = col.contacts[0];
      emitParticles = true;
    }

    public void FixedUpdate() {
      // Emission stays on only for steps that had a matching collision since the last one.
      emission.enabled = emitParticles;
      if (!emitParticles) return;
      var jointSpeed = wheelJoint.jointSpeed;

      // Direction does not change the amount: joint speed -200 with emmisionRate 0.5 gives a rate
      // of 100.
      emission.rate = new ParticleSystem.MinMaxCurve(Mathf.Abs(jointSpeed) * emmisionRate);
      particles.system.startSpeed = Mathf.Abs(jointSpeed)*speedRate;
      particlesParent.position = new Vector3(contact.point.x, contact.point.y, transform.position.z);
      // Points the parent's up axis along the contact normal. Flat ground with normal (0,1) gives
      // 90 - 90 = 0 degrees.
      particlesParent.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(contact.normal.y, contact.normal.x) * Mathf.Rad2Deg - 90);

      // Positive joint speed picks the forward pose. Zero or negative picks the back pose.
      particles.inner.localEulerAngles = jointSpeed > 0 ? rotationForward : rotationBack;
      particles.inner.localPosition = jointSpeed > 0 ? posForward : posBack;
      // Cleared so the next step emits only if a new collision is reported.
      emitParticles = false;
    }
  }
}
