/*
 * Holds inspector references for a tank cannon, its target graphics and its rotation limits.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code {
  public class TankCannonBinding : MonoBehaviour {
    [NotNull]
    public Transform cannon;

    [NotNull]
    public GameObject cannonTargetGraphics;

    public float minRotateBy;

    public float maxRotateBy;
  }
}
