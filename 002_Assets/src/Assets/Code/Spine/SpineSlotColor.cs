/*
 * On Start, colors one named slot of the skeleton and runs the renderer's LateUpdate at once so
 * the mesh reflects the change.
 */
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Spine {
  [RequireComponent(typeof(SkeletonRenderer))]
  public class SpineSlotColor : MonoBehaviour {
    [SpineSlot] public string targetSlot;
    public Color color = Color.white;

    internal void Start() {
      var skeleton = GetComponent<SkeletonRenderer>();
      skeleton.skeleton.FindSlot(targetSlot).SetColor(color);
      skeleton.LateUpdate();
    }
  }
}
