using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  /// <summary>The dialog prefab of the game's prefabs.</summary>
  public class DialogBinding : MonoBehaviour {}
}
