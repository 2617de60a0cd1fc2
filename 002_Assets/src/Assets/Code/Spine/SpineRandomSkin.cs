using UnityEngine;
using Spine;
using Spine.Unity;

namespace Assets.Code.Spine {
  [RequireComponent(typeof(SkeletonAnimation))]
  public class SpineRandomSkin : MonoBehaviour {
    internal void Start() {
      var skeletonAnimation = GetComponent<SkeletonAnimation>();
      // Skins pick randomly from any custom skins you have in spine (does not include the default skin).
      var allSkins = skeletonAnimation.skeleton.data.skins;
      // Index 0 is left out because it is the default skin; with only one skin, Range(1,1) gives 1
      // and the lookup goes out of range.
      int randomSkinIndex = Random.Range(1, allSkins.Count);

      var skeletonData = skeletonAnimation.skeleton.data;
      // A new Skeleton keeps this skin change off the skeleton the component already had.
      skeletonAnimation.skeleton = new Skeleton(skeletonData);
      skeletonAnimation.skeleton.SetSkin(allSkins.Items[randomSkinIndex]);
    }
  }
}
