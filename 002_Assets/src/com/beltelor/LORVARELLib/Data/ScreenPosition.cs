using UnityEngine;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>A point on the screen, in pixels.</summary>
  public struct ScreenPosition {
    public readonly Vector2 position;
    public ScreenPosition(Vector2 position) { this.position = position; }
    public override string ToString() => $"{nameof(ScreenPosition)}{position}";
  }
}
