/*
 * Runs a bike-style car's physics each step: the drive mode and tilt input set the wheel hinge
 * motors, add torque to the body and pick a biker pose. It also tracks whether a run stays perfect
 * and loads handling stats from the sprite prefab. init gathers the motorized hinge joints before
 * calling base.init. Head hits clear perfectRun only once initAdvanced has supplied a play state
 * that reads PLAYING.
 */
using System;
using System.Linq;
using AdvancedInspector;
using Assets.Code.Advanced;
using Assets.Code.Models;
using static Assets.Code.Screens.PlayScreen;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Code {
    [AdvancedInspector(true)]
    public class AdvancedCar : BaseCarWithWheels {
        /// <summary>
        /// wheelSpeed times calculatedBoost sets the motor target. wheelForce caps motor torque and
        /// is replaced by CarAdvancedStats.acceleration in createSprites.
        /// </summary>
        [SerializeField] private float wheelSpeed = 1500f, wheelForce = 50f;
        /// <summary>
        /// When set, a wheel already spinning faster than the target has its motor released so it
        /// coasts instead of being held back.
        /// </summary>
        [SerializeField] private bool disableMotorOnHighSpeed;

        /// <summary>
        /// Starts true and is cleared for good by a head hit while playing.
        /// </summary>
        [NonSerialized] public readonly RxRef<bool> perfectRun = new RxRef<bool>(true);

        [NonSerialized] public readonly RxRef<float> tilt = new RxRef<float>(0);
        /// <summary>
        /// Filled in init with only the joints whose motor was on at that moment.
        /// </summary>
        private HingeJoint2D[] hingeJoints;
        [SerializeField] private BikerJointSettings jointSettings;
        private IRxVal<PlayState> playState;

        public override void updatePhysicsInner(BaseCar.DriveMode driveMode, float tilt, bool wheelsInAir) {
            var velocity = body.velocity.magnitude;
            // Speed is capped only while moving right; reversing or moving left past
            // calculatedMaxSpeed still drives.
            if (body.velocity.x > 0 && velocity > calculatedMaxSpeed)
                driveMode = DriveMode.Nothing;

            var wheelsTurn = driveMode != DriveMode.Nothing;

            // Forward gives a negative target. With wheelSpeed 1500 and boost 1, forward yields
            // -1500 and motorSpeed becomes +1500; backward flips both signs.
            var targetSpeed = -wheelSpeed * calculatedBoost;
            if (driveMode == DriveMode.AccelerateBackward)
                targetSpeed *= -1;
            if (!wheelsTurn) {
                targetSpeed = 0;
            }

            if (startedDriving) {
                // Torque is added only while spin in the tilt's direction is under maxTiltSpeed,
                // so tilting cannot keep speeding the rotation. Zero tilt adds nothing.
                if (tilt > 0) {
                    if (body.angularVelocity < maxTiltSpeed) {
                        body.AddTorque(tilt * tiltStrength);
                    }
                }
                else if (tilt < 0) {
                    if (body.angularVelocity > -maxTiltSpeed) {
                        body.AddTorque(tilt * tiltStrength);
                    }
                }
                if (jointSettings) {
                    // Inputs between -0.3 and 0.3 keep the normal pose.
                    if (tilt > 0.3f) {
                        jointSettings.setJointTarget(BikerJointSettings.TargetType.BACK);
                    } else if (tilt < -0.3f) {
                        jointSettings.setJointTarget(BikerJointSettings.TargetType.FORWARD);
                    } else {
                        jointSettings.setJointTarget(BikerJointSettings.TargetType.NORMAL);
                    }
                }
            }

            var initializing = !startedDriving;

            for (var i = 0; i < hingeJoints.Length; i++) {
                var joint = hingeJoints[i];
                var motor = joint.motor;
                motor.motorSpeed = -targetSpeed;
                motor.maxMotorTorque = wheelForce;
                var shouldUseMotor = wheelsTurn;
                // Forward at target -1500 compares against 1500, so a joint at 1600 loses its
                // motor.
                if (disableMotorOnHighSpeed && joint.jointSpeed > -targetSpeed) {
                    shouldUseMotor = false;
                }
                // Before driving starts, every motor is on at speed 0 with wheelForce torque,
                // holding the wheels still.
                if (initializing) {
                    shouldUseMotor = true;
                    motor.motorSpeed = 0;
                }
                joint.motor = motor;
                joint.useMotor = shouldUseMotor;
            }
            this.tilt.value = tilt;
        }

        public override void init(
            bool realPlayer, Option<uint> startingHealth, Option<Tpl<CarSprites, AudioMixerGroup>> carSpritesOpt,
            LevelNumber levelNumber
        ) {
            // Runs before base.init so hingeJoints exists for any physics update that follows.
            hingeJoints = gameObject.GetComponentsInChildren<HingeJoint2D>().Where(c => c.useMotor).ToArray();

            // The subscription lasts as long as this car, and hits before initAdvanced are
            // ignored.
            headHit.subscribeWhileAlive(this,
                _ => { if (playState != null && playState.value == PlayState.PLAYING) perfectRun.value = false; });

            base.init(realPlayer, startingHealth, carSpritesOpt, levelNumber);
        }

        protected override CarSprites createSprites(CarSprites carSpritesPrefab, AudioMixerGroup carAudioGroup) {
            var sprites = base.createSprites(carSpritesPrefab, carAudioGroup);
            // F.opt yields zero or one item, so a prefab without CarAdvancedStats keeps the
            // serialized values.
            foreach (var carAdvancedStats in F.opt(carSpritesPrefab.GetComponent<CarAdvancedStats>())) {
                wheelForce = carAdvancedStats.acceleration;
                maxTiltSpeed = carAdvancedStats.maxSpeed;
                tiltStrength = carAdvancedStats.tilt;
                changeMaterialFriction(carAdvancedStats.wheelsFriction, leftWheel);
                changeMaterialFriction(carAdvancedStats.wheelsFriction, rightWheel);
            }
            return sprites;
        }

        private static void changeMaterialFriction(float newFriction, Rigidbody2D wheel) {
            var wheelCollider = wheel.GetComponent<Collider2D>();
            // Works on a copy of the shared material so other colliders using the same asset keep
            // their friction.
            var wheelMaterial = Instantiate(wheelCollider.sharedMaterial);
            wheelMaterial.friction = newFriction;
            wheelCollider.sharedMaterial = wheelMaterial;
        }

        public void initAdvanced(IRxVal<PlayState> state) {
            playState = state;
        }

        /// <summary>
        /// Snapshots the current flip counters and perfect-run flag.
        /// </summary>
        public LevelCompletedAdvancedData toLevelCompletedData() =>
            new LevelCompletedAdvancedData(backflips.value, frontflips.value, perfectRun.value);
    }
}
