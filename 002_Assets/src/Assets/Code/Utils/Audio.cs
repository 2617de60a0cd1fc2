/*
 * A serializable pairing of a clip and a volume that can be edited in the Unity inspector.
 */
using System;
using UnityEngine;

namespace Assets.Code.Utils {
  [Serializable]
  public struct Audio {
    public AudioClip clip;
    public float volume;
  }
}
