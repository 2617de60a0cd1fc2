/*
 * Holds untransformed and transformed GameObject references set in the inspector; no behaviour.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Transformers {
  public class TransformingSprite : MonoBehaviour {
    [NotNull]
    public GameObject untransformedGO;
    [NotNull]
    public GameObject transformedGO;
  }
}
