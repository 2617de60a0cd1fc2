/*
 * Keeps the SkeletonAnimation enabled only while some camera renders this object.
 * OnWillRenderObject re-enables it and sets a flag, and LateUpdate disables it if no render has
 * set the flag since its last run.
 */
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Spine {
  [RequireComponent(typeof(SkeletonAnimation))]
  public class SpineAnimateOnlyVisible : MonoBehaviour {
    private SkeletonAnimation skeletonAnimation;
    internal void Start() {
      skeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    private bool render = true;
    internal void LateUpdate() {
      if (!render) {
        skeletonAnimation.enabled = false;
      }
      render = false;
    }

    internal void OnWillRenderObject() {
      skeletonAnimation.enabled = true;
      render = true;
    }
  }
}
