/*
 * Shows one customization item as an icon button. Assigning item draws its atlas region with the
 * item's two colors, material and scale; null clears the icon and hides the lock badges. Equipped,
 * lock and sparkle visuals are set by separate calls, so assigning a non-null item leaves the lock
 * badges as they were.
 */
using Assets.Code.Screens;
using Spine.Unity;
using UnityEngine;
using Spine;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using Assets.Code.Pony;
using static Assets.Code.Screens.PonyCustomizeScreen;
using Assets.Code.Spine;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using JetBrains.Annotations;

namespace Assets.Code.Pony
{
  public class PonyItemButton : MonoBehaviour
  {
    public enum LockType
    {
      UNLOCKED,
      GET_FREE,
      GET_PREMIUM
    }

    public SpineAtlasRenderer atlasRenderer;
    public GameObject equippedImage;
    public GameObject getFreeImage;
    public GameObject getPremiumImage;
    public ParticleSystem sparkles;

    private ItemWithColor _item;

    public ItemWithColor item
    {
      get { return _item; }
      set
      {
        _item = value;
        if (_item == null)
        {
          atlasRenderer.setAtlasRegion(string.Empty);
          setLockType(LockType.UNLOCKED);
        }
        else
        {
          atlasRenderer.setAtlasRegion(_item.item.atlasRegion);
          atlasRenderer.set2Colors(_item.colorData.colorDark, _item.colorData.colorLight);
          atlasRenderer.setMaterialPrototype(_item.colorData.material);
          // Icon size is 20 units per iconScale; for example, iconScale 1.5 gives scale 30 on
          // every axis.
          atlasRenderer.transform.localScale = Vector3.one*20*_item.item.iconScale;
        }
      }
    }

    public void setEquipped(bool equiped)
    {
      equippedImage.SetActive(equiped);
    }

    public void setLockType(LockType lockType)
    {
      // UNLOCKED hides both badges; each other value shows only its own badge.
      getFreeImage.SetActive(lockType == LockType.GET_FREE);
      getPremiumImage.SetActive(lockType == LockType.GET_PREMIUM);
    }

    public void sparkle()
    {
      // The Unity null check skips the call when no particle system is assigned.
      if (sparkles) sparkles.Play();
    }
  }
}
