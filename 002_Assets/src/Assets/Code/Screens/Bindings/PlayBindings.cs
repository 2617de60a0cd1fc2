using Assets.Code.Advanced;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Bindings {
  /// <summary>A trick's feedback: its icon and text animations, replayed from the start.</summary>
  public class BackflipEffectBinding : MonoBehaviour {
    public DOTweenAnimation iconAnim, textGraphic;

    public void runAnimations() {
      gameObject.SetActive(true);
      foreach (var anim in GetComponentsInChildren<DOTweenAnimation>(true)) anim.DORestart();
    }
  }

  /// <summary>One of the small stars of the advanced HUD.</summary>
  public class SmallStarBinding : MonoBehaviour {
    public GameObject activeStar;

    public void setActive(bool active) => activeStar.SetActive(active);
  }

  /// <summary>A level goal in the advanced HUD: its progress text, icon and check mark.</summary>
  public class AchievementInfoBinding : MonoBehaviour {
    public Text text;
    public GameObject checkActive;
    public Image icon;
    public AchievementIcons icons;

    public void setIconAchievement(WorldBinding.AchievementType type) => icon.sprite = icons.iconByType(type);
  }
}
