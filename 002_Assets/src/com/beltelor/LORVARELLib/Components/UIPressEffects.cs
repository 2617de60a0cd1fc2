/*
 * Pointer-driven UI effects: one shrinks its object between a press and its release, the other
 * spins it every frame while a flag is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.LORVARELLib.Components {
  /// <summary>Shrinks its object to downScale while pressed.</summary>
  public class UIDownScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public float downScale = 0.9f;
    Vector3 upScale;
    bool down;

    /// <summary>
    /// The down flag makes a repeated press a no-op, so the scale never shrinks twice (0.9, then
    /// 0.81); pointerUp restores the scale saved here, not 1.
    /// </summary>
    public void pointerDown() {
      if (down) return;
      down = true;
      upScale = transform.localScale;
      transform.localScale = upScale * downScale;
    }

    public void pointerUp() {
      if (!down) return;
      down = false;
      transform.localScale = upScale;
    }

    public void OnPointerDown(PointerEventData eventData) => pointerDown();
    public void OnPointerUp(PointerEventData eventData) => pointerUp();
  }

  /// <summary>Turns its object by degreesPerSecond while rotate is on.</summary>
  public class UIRotation : MonoBehaviour {
    public float degreesPerSecond = -360;
    public bool rotate;

    public void Update() {
      // Unscaled time keeps it spinning while the game is paused; at -360 that is one full turn a
      // second.
      if (rotate) transform.Rotate(new Vector3(0, 0, degreesPerSecond * Time.unscaledDeltaTime));
    }
  }
}
