/*
 * Each physics step moves the Rigidbody2D by movement units per second with MovePosition and turns
 * it by rotationSpeed per second with MoveRotation, skipping either when its value is zero.
 */
using UnityEngine;

namespace Assets.Code.Utils {
[RequireComponent(typeof(Rigidbody2D))]
public class Body2DMove : MonoBehaviour {
  [SerializeField] Vector2 movement = Vector2.right;
  [SerializeField] float rotationSpeed = 0;

  private Rigidbody2D body;
  internal void Start() => body = GetComponent<Rigidbody2D>();
  internal void FixedUpdate() {
    if(movement.x != 0 || movement.y != 0) {
      body.MovePosition(body.position + movement * Time.fixedDeltaTime);
    }
    if(rotationSpeed != 0) {
      body.MoveRotation(body.rotation + rotationSpeed * Time.fixedDeltaTime);
    }
	}
}
}
