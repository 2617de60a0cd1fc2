using UnityEngine;

namespace Assets.Code {
  public static class LayerExts {
    /// <summary>
    /// Puts the object and all of its children, at any depth, on the layer.
    /// </summary>
    public static void setLayerRecursively(this GameObject go, int layer) {
      go.layer = layer;
      foreach (Transform child in go.transform) child.gameObject.setLayerRecursively(layer);
    }
  }
}
