using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Utils {
  /// <summary>
  /// A tutorial text bubble: its text and the animation that pops it up.
  /// </summary>
  public class TextBubbleBinding : MonoBehaviour {
    public Text text;
    public DOTweenAnimation popupAnim;
  }
}
