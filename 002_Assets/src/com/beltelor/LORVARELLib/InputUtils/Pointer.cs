using UnityEngine;

namespace com.beltelor.LORVARELLib.InputUtils {
  /// <summary>The pointer: the mouse's main button, or a finger on a touch screen.</summary>
  public static class Pointer {
    public static bool isDown => Input.GetMouseButton(0);
  }
}
