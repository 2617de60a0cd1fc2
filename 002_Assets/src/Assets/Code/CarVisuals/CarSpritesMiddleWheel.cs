/*
 * Each frame, places this object at positionRatio along the line between two wheels and tilts it
 * to that line's angle. It can also copy the left wheel's rotation onto another wheel.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using AdvancedInspector;
using UnityEngine;

namespace Assets.Code.CarVisuals {
  [AdvancedInspector.AdvancedInspector(true)]
  public class CarSpritesMiddleWheel : MonoBehaviour, IMB_Update {
    [SerializeField] Transform leftWheel;
    [SerializeField] Transform rightWheel;
    [SerializeField, Group("Optional")] 
    Transform wheelToRotate;
    [SerializeField] float positionRatio = 0.5f;

    public void Update() {
      run();
    }

    [Inspect(Priority = 1)]
    void run() {
      var positionA = leftWheel.localPosition;
      var positionB = rightWheel.localPosition;
      var wheelsOffset = positionB - positionA;
      transform.localPosition = positionA + (wheelsOffset * positionRatio);
      // Example: left (0,0), right (2,2), ratio 0.5 gives local position (1,1) and angle
      // atan2(2,2) = 45 degrees.
      transform.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(wheelsOffset.y, wheelsOffset.x) * Mathf.Rad2Deg);
      // Optional: when wheelToRotate is unset, this step is skipped.
      if (wheelToRotate) wheelToRotate.localRotation = leftWheel.localRotation;
    }
  }
}
