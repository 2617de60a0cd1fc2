/*
 * Tab button visuals: setActive swaps the background between the active and inactive sprites, and
 * setIcon replaces the icon sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Pony
{
  public class PonyTabButton : MonoBehaviour
  {
    public Image icon;
    public Image back;
    public Sprite active;
    public Sprite inactive;

    public void setActive(bool isActive)
    {
      back.sprite = isActive ? active : inactive;
    }

    public void setIcon(Sprite iconSprite)
    {
      icon.sprite = iconSprite;
    }
  }
}
