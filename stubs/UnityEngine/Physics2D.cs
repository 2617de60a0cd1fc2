// Stand-in for the Unity engine's 2D physics types: placeholders for the messages (Collider2D, Collision2D), to be extended.
namespace UnityEngine {
  public class Collider2D : Behaviour { }

  public class Rigidbody2D : Component { }

  public struct ContactPoint2D {
    public Vector2 point { get; set; }
    public Vector2 normal { get; set; }
  }

  public class Collision2D {
    public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider?.gameObject;
    public Collider2D collider { get; set; }
    public Collider2D otherCollider { get; set; }
    public Rigidbody2D rigidbody { get; set; }
    public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];
    public Transform transform => gameObject?.transform;
  }
}
