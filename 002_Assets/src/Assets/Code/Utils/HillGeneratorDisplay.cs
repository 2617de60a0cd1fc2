/*
 * In the editor while not playing, resamples the generator from 0 to size into a reused list on
 * every Update and draws it as debug lines.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace Assets.Code.Utils {
  [ExecuteInEditMode]
  public class HillGeneratorDisplay: MonoBehaviour {

    public float size = 100;
    public float spacing = 10;
    public HillGeneratorBase generator;

    List<Vector2> list = new List<Vector2>();

    public void Update() {
      if (Application.isPlaying) return;

      if (generator == null) return;

      generator.generateSegment(list, 0, size, spacing);

      for (int i = 0; i < list.Count - 1; i++) {
        Debug.DrawLine(list[i], list[i + 1]);
      }
    }
  }
}
