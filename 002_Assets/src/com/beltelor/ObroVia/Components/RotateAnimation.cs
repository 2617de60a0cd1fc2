/*
 * Spins the object each frame by rotation degrees per second in the chosen space; reset restores
 * the local rotation recorded at Start.
 */
using UnityEngine;

namespace com.beltelor.ObroVia.Components {
  public class RotateAnimation : MonoBehaviour {
    public Vector3 rotation;
    public Space space = Space.Self;

    Quaternion initial;

    void Start() {
      initial = transform.localRotation;
    }

    void Update() {
      transform.Rotate(rotation * Time.deltaTime, space);
    }

    public void reset() {
      transform.localRotation = initial;
    }
  }
}
