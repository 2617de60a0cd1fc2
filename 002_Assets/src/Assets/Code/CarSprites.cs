using Assets.Code.Models;
using com.beltelor.ObroVia.Purchases;
using UnityEngine;

namespace Assets.Code {
  /// <summary>The look of a car: the prefab a designer makes per car, with its kinds and its purchase.</summary>
  public class CarSprites : MonoBehaviour {
    public enum AnimatorSpeedType { LeftWheelRotation, BodyVelocityX }
    public enum AnimatorClampType { NonClamped, ClampedToZero, Mirrored }

    public WorldCarType[] types;
    public IAP iapData;
  }
}
