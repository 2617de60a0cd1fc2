using UnityEngine;

namespace Assets.Code.UI {
  /// <summary>
  /// A needle that turns from minAngle (0 %) to maxAngle (100 %), moving towards the target a
  /// share of the way each frame.
  /// </summary>
  public class SpeedometerBinding : MonoBehaviour {
    public Transform needle;
    public float minAngle = 90, maxAngle = -90, speed = 5;
    public float targetPercentage;
    float percentage;

    public void Update() {
      percentage = Mathf.Lerp(percentage, Mathf.Clamp01(targetPercentage), Time.deltaTime * speed);
      needle.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(minAngle, maxAngle, percentage));
    }
  }
}
