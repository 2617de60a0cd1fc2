using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code {
  public class ProjectileMovement : MonoBehaviour, IMB_Update {

    [SerializeField] Transform projectileImage;

    public Rigidbody2D body;

    public void Update() {
      // LookRotation points the image's z axis along the velocity, and the extra -90° about y
      // turns its x axis to face that way. A zero velocity gives no direction, so the image keeps
      // its rotation.
      if (body.velocity != Vector2.zero)
        projectileImage.rotation = Quaternion.LookRotation(body.velocity) * Quaternion.Euler(0, -90, 0);
    }

    public void changeImageRotation(Quaternion rotation) {
      projectileImage.rotation = rotation;
    }
  }
}
