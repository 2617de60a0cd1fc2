/*
 * Draws one block's fill from a 0 to 1 value and fires activate or deactivate hooks for subclasses
 * when the block becomes exactly full or exactly empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.Color;

namespace game_general.Utils.Behaviours {
  public class BlockBarElement : MonoBehaviour {
    public Image bar;
    [Header("Optional")]
    public Image background;
    [NonSerialized] public Color inactiveColor;
    [NonSerialized] public Color activeColor;
    /// <summary>
    /// Starts at -1 so that the first value of 0 or 1 always fires its hook.
    /// </summary>
    private float _value = -1;

    public float value {
      set {
        // Without a background image, an empty block is drawn full in the inactive colour so that
        // it stays visible.
        if (value == 0 && background == null) {
          bar.fillAmount = 1;
          bar.color = inactiveColor;
        }
        else {
          bar.fillAmount = value;
          bar.color = activeColor;
        }

        if (value == 1 && _value != 1) activate();
        else if (value == 0 && _value != 0) deactivate();
        _value = value;
      }
    }

    public Color backgroundColor {
      get { return background == null ? white : background.color; }
      set {
        if (background != null) background.color = value;
      }
    }

    protected virtual void activate() {}
    protected virtual void deactivate() {}
  }
}
