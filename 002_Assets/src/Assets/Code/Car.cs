/*
 * Runs a car's motor physics on each fixed step and decides when a flipped car has lost. init must
 * run first. It caches the motorised wheel, hinge and slider joints and subscribes the collision
 * observers that set lastWheelLeftCollision, doMud and framesSinceRBCollision. updatePhysicsInner
 * then drops the drive request past calculatedMaxSpeed and scales the motor speed with the
 * optional smoothing rules. It writes speed and torque into every cached joint and adds the push
 * forces, then updates the loss check, mud emission and tilt torque.
 */
using System;
using System.Linq;
using AdvancedInspector;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code {
  [AdvancedInspector(true)]
  public class Car : BaseCarWithWheels {
    public float wheelSpeed = 1500;
    public float wheelForce = 50;
    public float forceRight = 100;
    public Vector2 relativeForce = Vector2.zero;
    
    // advanced
    [SerializeField]
    bool smoothMaxSpeed = false;
    /// <summary>
    /// Read by the Inspect attribute on the next field, so the window is shown only while
    /// smoothMaxSpeed is on.
    /// </summary>
    bool smoothMaxSpeedOn { get { return smoothMaxSpeed; } }
    [Inspect("smoothMaxSpeedOn")]
    [SerializeField]
    float smoothMaxSpeedWindow = 5;
    /// <summary>
    /// Seconds a flipped car may stay without moving and without wheel contact before lost is set.
    /// </summary>
    [SerializeField]
    float cantMoveDelaySeconds = 4;
    /// <summary>
    /// A step at or above this speed counts as moving and refreshes lastMoveTime.
    /// </summary>
    [SerializeField]
    float movingVelocityThreshold = 3;
    [Inspect("isMotorcycleOn")]
    [SerializeField]
    bool useLegacyWheelParticles = true;
    [SerializeField]
    bool smoothSpeedup = false;
    bool smoothSpeedupOn { get { return smoothSpeedup; } }
    [Inspect("smoothSpeedupOn")]
    [SerializeField]
    float smoothSpeedupThreshold = 0;
    [Inspect("smoothSpeedupOn")]
    [SerializeField]
    float smoothSpeedupRatio = 0.1f;
    [SerializeField]
    bool disableMotorOnHighSpeed = false;

    [SerializeField]
    bool lowerSpeedWhenFrontWheelNotTouching = false;
    bool lowerSpeedOn { get { return lowerSpeedWhenFrontWheelNotTouching; } }
    [Inspect("lowerSpeedOn")]
    [SerializeField]
    float lowerSpeedDelay = .1f;
    [Inspect("lowerSpeedOn")]
    [SerializeField]
    float lowerSpeedAngularVelocityThreshold = 20;
    [Inspect("lowerSpeedOn")]
    [SerializeField]
    float lowerSpeedRatio = .5f;
    

    [Header("Stop when button is released")]
    [SerializeField]
    bool brakeWhenReleased = false;
    bool brakeWhenReleasedOn { get { return brakeWhenReleased; } }
    [SerializeField] 
    [Inspect("brakeWhenReleasedOn")] 
    protected float brakeWheelForce = 50;
    
    // private
    private WheelJoint2D[] wheelJoints;
    private HingeJoint2D[] hingeJoints;
    private SliderJoint2D[] sliders;
    
    HingeJoint2D leftWheelJoint;
    public float rotationForce;

    /// <summary>
    /// Fixed steps since any car body last reported a collision. Only the observers that init
    /// subscribes for a real player reset it.
    /// </summary>
    int framesSinceRBCollision;
    
    float lastWheelLeftCollision;
    public override void updatePhysicsInner(DriveMode driveMode, float tilt, bool wheelsInAir) {
      {
        // don't let the car be able to push anymore if at max speed 
        var speed = body.velocity.magnitude;
        var forwardVelocity = calcForwardVelocity();
        var angularVelocity = body.angularVelocity;
        // This uses the mode as requested, before the max-speed clamp below, so a mode that the
        // clamp turns into Nothing never brakes.
        var doMotorBrake = driveMode == DriveMode.Nothing && brakeWhenReleased;
        driveModeForSounds = driveMode;
        if (driveMode == DriveMode.AccelerateForward) {
          // The request is dropped only while already moving that way above the limit, so pressing
          // the opposite direction still drives.
          if (body.velocity.x > 0 && speed > calculatedMaxSpeed) driveMode = DriveMode.Nothing;
        }
        else if (driveMode == DriveMode.AccelerateBackward) {
          if (body.velocity.x < 0 && speed > calculatedMaxSpeed) driveMode = DriveMode.Nothing;
        }

        // controller - limits max acceleration, 
        // calculates extra force to apply if we haven't reached
        // the toppest speed

        float multiplier = 1.0f;
        float speedMultiplier = 1.0f;
        if (driveMode != DriveMode.Nothing && smoothMaxSpeed) {
          // Example: a max of 20 and a window of 5 start the window at 15. At speed 17 the
          // multiplier is Lerp(1,0,0.4) = 0.6, and Lerp clamps it to 0 from 20 up.
          var maxSpeedWindowStart = calculatedMaxSpeed - smoothMaxSpeedWindow;
          if (speed > maxSpeedWindowStart) {
            multiplier = Mathf.Lerp(1, 0, (speed - maxSpeedWindowStart) / smoothMaxSpeedWindow);
          }
        }

        if (driveMode != DriveMode.Nothing && smoothSpeedup && forwardVelocity < smoothSpeedupThreshold) {
          // Example: threshold 10, ratio 0.1 and forward velocity 5 give Lerp(0.1,1,0.5) = 0.55.
          // Min keeps whichever factor is smaller, and a negative velocity clamps to the ratio.
          multiplier = Math.Min(multiplier, Mathf.Lerp(smoothSpeedupRatio, 1, forwardVelocity / smoothSpeedupThreshold));
        }

        // Once the left wheel has had no contact for longer than lowerSpeedDelay and the body
        // spins faster than the threshold, the speed is cut to lowerSpeedRatio.
        if (lowerSpeedWhenFrontWheelNotTouching
            && Time.fixedTime - lastWheelLeftCollision > lowerSpeedDelay) {
          if (angularVelocity > lowerSpeedAngularVelocityThreshold) {
            speedMultiplier = Math.Min(speedMultiplier, lowerSpeedRatio);
          }
        }

        // now start the move
        var isMoving = driveMode != DriveMode.Nothing;
        // Example: 1500 × boost 1 × 0.6 × 1 = 900, which is negated below when reversing.
        var motorSpeed = isMoving ? wheelSpeed * calculatedBoost * multiplier * speedMultiplier : 0;
        if (driveMode == DriveMode.AccelerateBackward) motorSpeed *= -1;

        var finalForce = wheelForce;
        var moving = isMoving;
        // Braking on release: a target of 0 with brakeWheelForce torque and the motor on, so the
        // joints resist turning.
        if (doMotorBrake) {
          motorSpeed = 0;
          finalForce = brakeWheelForce;
          moving = true; // trigger it!
        }

        for (int i = 0; i < wheelJoints.Length; i++) {
          var c = wheelJoints[i];
          JointMotor2D m = c.motor;
          // Wheel joints take the negated speed, while hinge joints below take it unchanged.
          m.motorSpeed = -motorSpeed;
          m.maxMotorTorque = finalForce;
          c.motor = m;

          var useMotor = moving;
          if (!startedDriving) {
            // cutscene code - we want the car to jump out
            // no matter what
            useMotor = true;
            m.motorSpeed = 0;
          }
          else if (!doMotorBrake && disableMotorOnHighSpeed && (c.jointSpeed < -motorSpeed)) {
            // A wheel already turning past the target (jointSpeed -1000 against -900) is freed, so
            // the motor does not hold it back.
            useMotor = false;
          }
          c.useMotor = useMotor;
        }
        for (int i = 0; i < hingeJoints.Length; i++) {
          var c = hingeJoints[i];
          JointMotor2D m = c.motor;
          m.motorSpeed = motorSpeed;
          m.maxMotorTorque = finalForce;
          c.motor = m;

          var useMotor = moving;
          if (!startedDriving) {
            // cutscene code - we want the car to jump out
            // no matter what
            useMotor = true;
            m.motorSpeed = 0;
          }
          else if (!doMotorBrake && disableMotorOnHighSpeed && (c.jointSpeed > motorSpeed)) {
            // Same rule with the unnegated sign: a jointSpeed above motorSpeed turns the motor
            // off.
            useMotor = false;
          }
          c.useMotor = useMotor;
        }
        
        // Slider motors are switched off on every step. The stored speed is the translation times
        // 100, so 0.05 gives 5.
        for (int i = 0; i < sliders.Length; i++) {
          SliderJoint2D c = sliders[i];
          JointMotor2D m = c.motor;
          m.maxMotorTorque = 100;
          m.motorSpeed = c.jointTranslation * 100;
          c.motor = m;
          c.useMotor = false;
        }

        // push it forward!
        if (isMoving) {
          // No push is applied while flipped over. forceRight shares the smoothing multiplier and
          // changes sign for reverse.
          if (!flippedOver) {
            body.AddForce(new Vector2(forceRight * multiplier * (driveMode == DriveMode.AccelerateBackward ? -1 : 1), 0));
            if (relativeForce != Vector2.zero) {
              body.AddRelativeForce(relativeForce);
            }
            // Torque is added only when rotationForce opposes the spin. Math.Sign(0) is 0, so a
            // body that is not spinning also gets it.
            if (!Mathf.Approximately(rotationForce, 0) 
                && Math.Sign(rotationForce) != Math.Sign(angularVelocity)) {
              body.AddTorque(rotationForce);
            }
          }
        }
      } // physics impl of input

      // For cars that are not the real player nothing resets this, so after ten steps lastMoveTime
      // refreshes on every step.
      framesSinceRBCollision++;

      if (body.velocity.magnitude >= movingVelocityThreshold || framesSinceRBCollision > 10) {
        lastMoveTime = Time.fixedTime;
      }

      // if we're not moving for n seconds after flipping, it's a loss
      // lastWheelCollision counts steps, so it is turned into seconds before the comparison.
      if (flippedOver && Math.Min(lastWheelCollision * Time.fixedDeltaTime, Time.fixedTime - lastMoveTime) > cantMoveDelaySeconds) {
        // Both measures must exceed the delay: with 4, the wheels must be untouched for more than
        // 4 s of steps and the car must not have moved for more than 4 s.
        lost = true;
      }

      // And the mud... because it's on the motorcycle only
      if (isMotorcycleOn && mudParticles && useLegacyWheelParticles) {
        // Emission follows doMud, which terrain contact sets. Clearing it here stops emission on
        // the next step that has no fresh contact. Rate example: a joint speed of 500 gives 100.
        ParticleSystem.EmissionModule em = mudParticles.emission;
        em.enabled = doMud;
        em.rate = new ParticleSystem.MinMaxCurve(Mathf.Abs(leftWheelJoint.jointSpeed)/5);
        doMud = false;
      }

      // And apply tilt
      if (tilt > 0) {
        // Torque is added only while the spin in the tilt direction stays below maxTiltSpeed.
        if (body.angularVelocity < maxTiltSpeed) {  
          body.AddTorque(tilt * tiltStrength);
        }
      }
      else if (tilt < 0) {
        if (body.angularVelocity > -maxTiltSpeed) {
          body.AddTorque(tilt * tiltStrength);
        }
      }
    }

    /// <summary>
    /// Signed speed along the body's right axis: positive when moving the way the car points.
    /// </summary>
    protected float calcForwardVelocity() {
      return Vector3.Dot(body.transform.right.normalized, body.velocity);
    }

    float lastMoveTime;
    ParticleSystem mudParticles;
    bool doMud;
    
    // Init
    public override void init(bool realPlayer, Option<uint> startingHealth, Option<Tpl<CarSprites, UnityEngine.Audio.AudioMixerGroup>> carSpritesOpt, Models.LevelNumber levelNumber) {
      // Only joints whose motor is already enabled are collected, and the others are never driven.
      wheelJoints = gameObject.GetComponentsInChildren<WheelJoint2D>().Where(c => c.useMotor).ToArray();
      hingeJoints = gameObject
        .GetComponentsInChildren<HingeJoint2D>()
        .Where(c => c.useMotor && c.gameObject.name.Contains("wheel"))
        .ToArray();
      // leftWheelJoint ends up as the last hinge whose lowercased name contains "left". It stays
      // unset if no name matches.
      foreach (var c in hingeJoints) {
        var name = c.gameObject.name.ToLower();
        if (name.Contains("left")) leftWheelJoint = c;
        else if(name.Contains("right")) {
          // ignored
        }
      }      
      sliders = gameObject.GetComponentsInChildren<SliderJoint2D>().Where(c => c.useMotor).ToArray();

      if (lowerSpeedWhenFrontWheelNotTouching) {
        // Any enter or stay contact of the left wheel refreshes the timestamp that the lowerSpeed
        // rule measures from.
        leftWheelJoint.gameObject.EnsureComponent<Collision2DObs>().collisionEnterStay.subscribe(c => lastWheelLeftCollision = Time.fixedTime);
      }
      if (isMotorcycleOn && useLegacyWheelParticles) {
        mudParticles = gameObject.getComponentInChildren<ParticleSystem>(true);
        if(mudParticles) mudParticles.Play();
        // Only contact with the Terrain layer sets doMud, which updatePhysicsInner reads and then
        // clears.
        leftWheelJoint.gameObject.EnsureComponent<Collision2DObs>().collisionEnterStay.subscribe(c => {
          if (c.gameObject.layer == (int)SRLayers.Terrain) {
            doMud = true;
          }
        });  
      }

      if (realPlayer) {
        // subscribe to collision triggers to see if the player is playing
        var carChildren = gameObject.GetComponentsInChildren<Rigidbody2D>();
        // Merges the collision streams of every child body, so contact on any of them resets the
        // frame counter.
        carChildren
          .map(b => b.gameObject.EnsureComponent<Collision2DObs>().collisionEnterStay)
          .joinAll()
          .subscribe(c => framesSinceRBCollision = 0);
      }
      
      base.init(realPlayer, startingHealth, carSpritesOpt, levelNumber);
    }
  }
}
