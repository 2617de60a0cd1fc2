/*
 * Each physics step shifts the Rigidbody2D by movement units per second, writing position directly
 * instead of calling MovePosition.
 */
using UnityEngine;

namespace Assets.Code.Utils {
[RequireComponent(typeof(Rigidbody2D))]
public class BodyMoveAnimation : MonoBehaviour {
  [SerializeField] Vector2 movement = Vector2.right;

  private Rigidbody2D body;
  internal void Start() => body = GetComponent<Rigidbody2D>();
  internal void FixedUpdate() {
    body.position += movement * Time.fixedDeltaTime;
	}
}
}
