using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.LORVARELLib.Debug {
  public static class GradientHelper {
    /// <summary>
    /// Recolours each vertex with f(colour, t), where t is its height in the list's vertical span:
    /// 0 at the lowest vertex, 1 at the highest (0 for all when the span is flat).
    /// </summary>
    public static void modifyVertices(List<UIVertex> vertexList, Fn<Color32, float, Color32> f) {
      if (vertexList.Count == 0) return;
      float bottom = float.MaxValue, top = float.MinValue;
      foreach (var v in vertexList) {
        bottom = Math.Min(bottom, v.position.y);
        top = Math.Max(top, v.position.y);
      }
      var height = top - bottom;
      for (var i = 0; i < vertexList.Count; i++) {
        var v = vertexList[i];
        v.color = f(v.color, height > 0 ? (v.position.y - bottom) / height : 0);
        vertexList[i] = v;
      }
    }
  }
}
