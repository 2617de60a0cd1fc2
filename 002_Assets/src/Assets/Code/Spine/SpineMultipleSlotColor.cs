/*
 * On Start, sets every named slot of this object's skeleton to one color. It then runs the
 * renderer's LateUpdate at once so the mesh is rebuilt with the new colors.
 */
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Spine {
  [RequireComponent(typeof(SkeletonRenderer))]
  public class SpineMultipleSlotColor : MonoBehaviour {
    [SpineSlot]
    public string[] targetSlot;
    public Color color = Color.white;

    internal void Start() {
      var skeleton = GetComponent<SkeletonRenderer>();
      foreach (var currentTargetSlot in targetSlot) {
        skeleton.skeleton.FindSlot(currentTargetSlot).SetColor(color);
      }
      skeleton.LateUpdate();
    }
  }
}
