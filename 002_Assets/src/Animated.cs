/*
 * Plays a 4 by 4 tile animation at 30 frames per second by moving the texture offset and scale of
 * a material. Start swaps each renderer onto one copy per original material. Update then advances
 * a timer and picks the tile, but only for the first instance of each material copy in a frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class Animated : MonoBehaviour {
  private float uTime = 0;
  /// <summary>
  /// Per material copy, so only the first Animated of a material to update in a frame advances its
  /// timer and writes that material; the rest return early.
  /// </summary>
  static readonly Dictionary<Material, int> lastTicks = new Dictionary<Material, int>();
  /// <summary>
  /// Keyed by the instance id of the original shared material, so renderers that start with the
  /// same material share one copy and animate together.
  /// </summary>
  static readonly Dictionary<int, Material> dict = new Dictionary<int, Material>();
  Renderer renderer;

  const int uvAnimationTileX = 4;
  const int uvAnimationTileY = 4;
  const float framesPerSecond = 30.0f;

  void Start() {
    this.renderer = GetComponent<Renderer>();

    int instanceId = renderer.sharedMaterial.GetInstanceID();
    if (! dict.ContainsKey(instanceId)) {
      Material material = new Material(renderer.sharedMaterial);
      material.name += " (Copy)";
      dict.Add(instanceId, material);
    }

    renderer.sharedMaterial = dict[instanceId];
  }

  void Update() {
    int lastTick;
    if (lastTicks.TryGetValue(renderer.sharedMaterial, out lastTick) && lastTick == Time.frameCount) return;
    lastTicks[renderer.sharedMaterial] = Time.frameCount;

    uTime += Time.deltaTime;
    // Example: after 0.5 s the frame is 0.5 × 30 = 15, which is column 3 and row 3, giving the
    // offset (0.75, 0).
    int frame = Mathf.RoundToInt(uTime * framesPerSecond);

    //Make sure it is between 0 and 15
    frame = frame % (uvAnimationTileX * uvAnimationTileY);

    //Size of every tile
    Vector2 size = new Vector2(0.25f, 0.25f);

    //Split into horizontal and vertical index
    int uIndex = frame % uvAnimationTileX;
    int vIndex = frame / uvAnimationTileX;

    //Build offset
    //v coordinate is the bottom of the image in opengl so we need to invert.
    Vector2 offset = new Vector2(uIndex * size.x, 1.0f - size.y - vIndex * size.y);

    renderer.sharedMaterial.mainTextureOffset = offset;
    renderer.sharedMaterial.mainTextureScale = size;
  }
}
