using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// The scene part of a screen; its Init does the work.
  /// </summary>
  public abstract class ScreenBehaviour : MonoBehaviour {}
}
