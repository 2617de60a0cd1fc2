using System;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Utilities {
  /// <summary>Colours of a styled text or graphic: its own, its gradient's and its outline's.</summary>
  [Serializable]
  public class GraphicStyle {
    public Color graphicColor = Color.white, gradientColor = Color.white, outlineColor = Color.black;
  }
}
