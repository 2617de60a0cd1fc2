using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  /// <summary>The game's optional logo prefab.</summary>
  public class LogoUIBinding : MonoBehaviour {}
}
