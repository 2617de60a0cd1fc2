/*
 * Asset holding cursor speed settings: a minimum and maximum speed, and a curve that maps hold
 * time to a blend between them.
 */
using AdvancedInspector;
using UnityEngine;

namespace com.beltelor.ObroVia.Components.MouseCursor {
  [System.Serializable]
  [CreateAssetMenu(menuName = "Mouse Cursor Speed")]
  [AdvancedInspector(true)]
  public class MouseCursorSpeedVariables : ScriptableObject {
    public AnimationCurve animCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public float minCursorMovementSpeed = 15;
    public float maxCursorMovementSpeed = 35;
  }
}
