/*
 * Car with extra wagon bodies that are pushed forward alongside the locomotive. For a human
 * player, raw input is reshaped each physics step. A forward press can grant several frames of
 * drive, while holding forward long enough enters a holding mode with a different wagon speed cap.
 * Backward input swaps in a stronger brake force. The mode that results is what reaches the base
 * car, the wagons and the particles. init paints the wagon parts from the car sprites and
 * activates the skin for the current level.
 */
using System;
using System.Linq;
using AdvancedInspector;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Audio;
using Object = UnityEngine.Object;

namespace Assets.Code.Cars {
  public class TrainCar : Car, IMB_Awake {
    const string TRAIN_GROUP = "Train";

    [SerializeField, Group(TRAIN_GROUP)]
    Rigidbody2D[] wagons;
    [SerializeField, Group(TRAIN_GROUP)]
    float wagonForce;
    [SerializeField, Group(TRAIN_GROUP)]
    float wagonFullMaxSpeed;
    [SerializeField, Group(TRAIN_GROUP)]
    float wagonMaxSpeedWhileHolding;
    [SerializeField, Group(TRAIN_GROUP)]
    float trainBrakeForce;
    [SerializeField, Group(TRAIN_GROUP)]
    ParticleSystem smokeParticles;
    [SerializeField, Group(TRAIN_GROUP)]
    ParticleSystem brakeParticles;
    [SerializeField, Group(TRAIN_GROUP)]
    TrainWagonPartsBinding trainWagonPartsBinding;
    [SerializeField, Help(HelpType.Warning, "0 - fallback skin; 1-n - level skin"), Group(TRAIN_GROUP)]
    WagonSkins[] wagonSkins;

    // variables
    const int maxHoldingCount = 25;
    /// <summary>
    /// Consecutive forward frames for a human player, counted up to maxHoldingCount. Reset by any
    /// other input.
    /// </summary>
    int forwardHoldCount;
    /// <summary>
    /// Frames of forward drive still granted. Set to maxHoldingCount and lowered by one each step.
    /// </summary>
    int drivingPower;
    /// <summary>
    /// Brake force captured at Awake so it can be restored after backward input ends.
    /// </summary>
    float baseBrakeWheelForce;
    bool humanPlayer;
    bool isHolding;

    public void Awake() {
      baseBrakeWheelForce = brakeWheelForce;
    }

    public override void init(
      bool realPlayer, Option<uint> startingHealth, Option<Tpl<CarSprites, AudioMixerGroup>> carSpritesOpt, 
      LevelNumber levelNumber
    ) {
      humanPlayer = realPlayer;
      base.init(realPlayer, startingHealth, carSpritesOpt, levelNumber);
      foreach (var trainPartBinding in trainWagonPartsBinding.opt()) {
        trainPartBinding.paintTrainWagonParts(carSprites);
      }
      if (wagonSkins.Any()) {
        // The level number indexes the array directly, and entry 0 is the fallback. Example: 3
        // skins and level 3 give index 3, which is absent, so skin 0 is used. Skins are only
        // switched on here, never off.
        var skin = wagonSkins.get(levelNumber.value).getOrElse(wagonSkins[0]);
        foreach (var skinObj in skin.skins) if (skinObj) skinObj.SetActive(true);
      }
    }

    public override void updatePhysicsInner(BaseCar.DriveMode driveMode, float tilt, bool wheelsInAir) {
      var drivingMode = driveMode;

      if (humanPlayer)
      {
        if (drivingMode == DriveMode.AccelerateForward)
        {
          // Compares with the enum's default value, not with Nothing. While the previous raw input
          // differs from that default, each forward frame resets drivingPower to the full count.
          if (lastUserDriveMode != default(BaseCar.DriveMode))
          {
            drivingPower = maxHoldingCount;
          }
          else if (forwardHoldCount < maxHoldingCount)
          {
            forwardHoldCount++;
          }
          else isHolding = true;
        }
        else
        {
          forwardHoldCount = 0;
          isHolding = false;
        }


        if (drivingMode == DriveMode.Nothing)
        {
          // Brake particles need speed above 1, wheels on the ground and no remaining
          // drivingPower.
          if (body.velocity.magnitude > 1 && !wheelsInAir && drivingPower < 1)
            brakeParticles.Play();
          else
            brakeParticles.Stop();
        }
        else
        {
          brakeParticles.Stop();
        }

        if (drivingMode == DriveMode.AccelerateBackward)
        {
          forwardHoldCount = 0;
          brakeWheelForce = trainBrakeForce;
        }
        else
        {
          brakeWheelForce = baseBrakeWheelForce;
        }

        // Forward survives only through drivingPower or holding, otherwise the mode becomes
        // Nothing. So for a human player the base never receives AccelerateBackward.
        drivingMode = drivingPower <= 0 && !isHolding 
          ? BaseCar.DriveMode.Nothing : 
          BaseCar.DriveMode.AccelerateForward;
      }

      base.updatePhysicsInner(drivingMode, tilt, wheelsInAir);
      // Cleared after every base update, so any value the base writes to lost here does not
      // persist.
      lost = false;
      var wagMaxSpeed = isHolding ? wagonMaxSpeedWhileHolding : wagonFullMaxSpeed;

      foreach (var wagon in wagons) {
        var wagSpeedVector = wagon.velocity;
        var applyingWagForce = Vector2.right*wagonForce;
        // Uses world velocity against the unscaled force vector, so the result is velocity.x times
        // wagonForce. Example: wagonForce 10 and velocity.x 2 give 20, which is what gets compared
        // with the cap.
        var wagForwardSpeed = Vector2.Dot(wagSpeedVector, applyingWagForce);
        Debug.DrawRay(wagon.position, wagon.transform.TransformDirection(applyingWagForce), Color.magenta);

        if (wagForwardSpeed < wagMaxSpeed && drivingMode == BaseCar.DriveMode.AccelerateForward) {
          // Force is applied in the wagon's local space, while the speed check uses world axes.
          wagon.AddRelativeForce(applyingWagForce);
        }
      }
      
      if (humanPlayer)
      {
        if (drivingPower > 0) drivingPower--;
        // Stores the raw input, not the reshaped mode, for the next step's comparison.
        lastUserDriveMode = driveMode;
      }

      // Runs for AI cars too, following whichever mode was passed to the base.
      if (drivingMode == DriveMode.AccelerateForward) smokeParticles.Play();
      else smokeParticles.Stop();
    }

    BaseCar.DriveMode lastUserDriveMode = BaseCar.DriveMode.Nothing;

    /**
     * Places object to train. If trainPlace is 0, car will be used as a parent, wagons from 1.
     */
    public void placeToTrain(GameObject objectToPlace, Vector3 offset, float offsetTime, int trainPlace) {
      if (trainPlace == 0) {
        setObjectsParentWithTween(objectToPlace, body.transform, offset, offsetTime);
      } else {
        // Wagon slots start at 1, so trainPlace 1 maps to wagons[0]. Example: with 2 wagons,
        // trainPlace 3 finds nothing and only logs an error.
        var wagon = wagons.get(trainPlace - 1);
        if (wagon.isSome) {
          setObjectsParentWithTween(objectToPlace, wagon.get.transform, offset, offsetTime);
        }
        else {
          if (Log.isError) Log.error($"Train doesn't have {trainPlace} wagons");
        }
      }
    }

    static void setObjectsParentWithTween(GameObject gameObject, Transform parent, Vector3 offset, float offsetTime) {
      // SetParent keeps the world position by default, so the object then moves from where it was
      // to the local offset over offsetTime.
      gameObject.transform.SetParent(parent);
      gameObject.transform.DOLocalMove(offset, offsetTime);
    }

    [Serializable] class WagonSkins {
      [NotNull] public GameObject[] skins;
    }
  }
}
