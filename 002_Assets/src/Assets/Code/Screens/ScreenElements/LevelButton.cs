using Assets.Code.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.ScreenElements {
  /// <summary>A level's button: its label, and a lock while the levels before it are not completed.</summary>
  public class LevelButton : MonoBehaviour {
    public Text label;
    public GameObject locked;

    public bool unlocked { get; private set; }

    public void setWorld(WorldModel world, LevelId level) {
      unlocked = level.id <= world.levelsCompleted.value;
      label.text = ((LevelNumber) level).value.ToString();
      if (locked) locked.SetActive(!unlocked);
    }

    /// <summary>The plain view: a clickable image with the level number and a "Locked" mark.</summary>
    public static LevelButton create(Transform parent) {
      var b = ScreenViews.button(parent, "Level", "").gameObject.AddComponent<LevelButton>();
      b.label = b.GetComponentInChildren<Text>();
      b.locked = ScreenViews.text(b.transform, "Locked", "Locked").gameObject;
      return b;
    }
  }
}
