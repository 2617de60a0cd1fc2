/*
 * Draws a sprite as a mesh built by WindySpriteHelper from the sprite, a sway type and a
 * per-instance shift, in edit mode too. Enabling picks a random shift and calls regenerate.
 * Regenerate adds a MeshFilter and MeshRenderer if missing, assigns the mesh and the default
 * material, and passes the sprite texture through a property block. Disabling clears the mesh
 * reference.
 */
using System.Diagnostics;
using Assets;
using UnityEngine;

[ExecuteInEditMode, DisallowMultipleComponent]
public class WindySprite : MonoBehaviour {
  public enum Type {
    NONE,
    LINEAR,
    CIRCULAR
  }

  public Sprite sprite;
  public Type type = Type.LINEAR;

  MeshRenderer mr;
  MeshFilter mf;
  byte shift;

  /// <summary>
  /// One block is shared by all instances and is cleared before each use, so no earlier texture
  /// carries over.
  /// </summary>
  static MaterialPropertyBlock block;

  const HideFlags FLAGS = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;

  // Init
  void OnEnable() {
    // Integer Random.Range excludes 4, so shift is 0, 63, 126 or 189.
    shift = (byte) (Random.Range(0, 4) * 63);
    regenerate();
  }

  public void regenerate(bool force = false) {
    if (block == null) block = new MaterialPropertyBlock();

    clean();
    if (sprite == null) return;

    var mat = WindySpriteHelper.getDefaultMaterial();

    var go = gameObject;

    if (mf == null || mr == null) {
      mf = go.GetComponent<MeshFilter>();
      if (mf == null) mf = go.AddComponent<MeshFilter>();

      mr = go.GetComponent<MeshRenderer>();
      if (mr == null) mr = go.AddComponent<MeshRenderer>();
    }

    mf.sharedMesh = WindySpriteHelper.getModifiedMesh(new WindySpriteHelper.WindySpriteData(sprite, type, shift), force);

    mr.sharedMaterial = mat;

    block.Clear();
    block.SetTexture("_MainTex", sprite.texture);
    mr.SetPropertyBlock(block);

    setFlags(mr);
    // In the editor the renderer stays hidden from the inspector and cannot be edited, but this
    // line keeps it visible in the hierarchy.
    mr.hideFlags &= ~HideFlags.HideInHierarchy;
  }

  void OnDisable() {
    clean();
  }

  void clean() {
    if (mf != null) mf.sharedMesh = null;
  }

  [Conditional("UNITY_EDITOR")]
  static void setFlags(Object obj) {
    obj.hideFlags = FLAGS;
  }
}
