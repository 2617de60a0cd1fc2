using UnityEngine;

namespace Assets.Code.Screens.LevelFinish {
  /// <summary>A cover over the screen's buttons; while its object is active they take no taps.</summary>
  public class UIEventsHack : MonoBehaviour {}
}
