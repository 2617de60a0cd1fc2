// Stand-in for the Unity engine's 2D physics as data: bodies keep velocity and take forces, and each fixed
// step moves them by it; joints keep motors, the host delivers collision and trigger messages and says
// which colliders touch; nothing else is simulated (no gravity, joints or contacts).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public enum ForceMode2D { Force = 0, Impulse = 1 }

  public class Rigidbody2D : Component {
    public Vector2 velocity { get; set; }
    // Degrees per second, like Unity.
    public float angularVelocity { get; set; }

    public Vector2 position {
      get => transform.position;
      set => transform.position = new Vector3(value.x, value.y, transform.position.z);
    }
    public float rotation {
      get => transform.eulerAngles.z;
      set {
        var e = transform.eulerAngles;
        transform.eulerAngles = new Vector3(e.x, e.y, value);
      }
    }

    // No simulation step: a move lands at once.
    public void MovePosition(Vector2 position) => this.position = position;
    public void MoveRotation(float angle) => rotation = angle;

    // Forces change the velocity at once as if the body had mass 1 and inertia 1:
    // a Force acts for one fixed step, an Impulse is added whole.
    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
      velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
    public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force) =>
      AddForce(transform.TransformDirection(relativeForce), mode);
    public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) =>
      angularVelocity += torque * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
    public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) {
      AddForce(force, mode);
      var r = position - this.position;
      AddTorque(r.x * force.y - r.y * force.x, mode);
    }

    public bool IsTouchingLayers(int layerMask = Physics2D.AllLayers) {
      foreach (var (a, b) in Physics2D.touching) {
        if (a && b && a.attachedRigidbody == this && (layerMask & (1 << b.gameObject.layer)) != 0) return true;
        if (a && b && b.attachedRigidbody == this && (layerMask & (1 << a.gameObject.layer)) != 0) return true;
      }
      return false;
    }
  }

  public class Collider2D : Behaviour {
    public bool isTrigger { get; set; }
    public PhysicsMaterial2D sharedMaterial { get; set; }
    public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
  }

  public class PhysicsMaterial2D : Object {
    public float friction { get; set; } = 0.4f;
    public PhysicsMaterial2D() { }
    public PhysicsMaterial2D(string name) { this.name = name; }
  }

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

  public struct RaycastHit2D {
    public Collider2D collider { get; set; }
    public float distance { get; set; }
    public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
  }

  public struct JointMotor2D {
    public float motorSpeed { get; set; }
    public float maxMotorTorque { get; set; }
  }

  [RequireComponent(typeof(Rigidbody2D))]
  public class Joint2D : Behaviour {
    public Rigidbody2D connectedBody { get; set; }
    internal Rigidbody2D body => GetComponent<Rigidbody2D>();
    // Rotation speed of this joint's body relative to the connected body (or the world), the sense its motor drives.
    internal float relativeSpeed => (body ? body.angularVelocity : 0) - (connectedBody ? connectedBody.angularVelocity : 0);
  }

  public class AnchoredJoint2D : Joint2D {
    Vector2 _connectedAnchor;
    public Vector2 anchor { get; set; }
    public bool autoConfigureConnectedAnchor { get; set; } = true;
    // Auto-configured: the anchor's world point, in the connected body's space (world space without one).
    public Vector2 connectedAnchor {
      get {
        if (!autoConfigureConnectedAnchor) return _connectedAnchor;
        var world = transform.TransformPoint(anchor);
        return connectedBody ? (Vector2) connectedBody.transform.InverseTransformPoint(world) : (Vector2) world;
      }
      set => _connectedAnchor = value;
    }
    internal Vector2 worldConnectedAnchor => connectedBody ? (Vector2) connectedBody.transform.TransformPoint(connectedAnchor) : connectedAnchor;
  }

  public class HingeJoint2D : AnchoredJoint2D {
    public bool useMotor { get; set; }
    public JointMotor2D motor { get; set; } = new JointMotor2D { maxMotorTorque = 10000 };
    public float jointSpeed => relativeSpeed;
    // This body's rotation relative to the connected body's (or the world), in (-180, 180].
    public float jointAngle => Mathf.DeltaAngle(connectedBody ? connectedBody.rotation : 0, body ? body.rotation : 0);
  }

  public class WheelJoint2D : AnchoredJoint2D {
    public bool useMotor { get; set; }
    public JointMotor2D motor { get; set; } = new JointMotor2D { maxMotorTorque = 10000 };
    public float jointSpeed => relativeSpeed;
  }

  public class SliderJoint2D : AnchoredJoint2D {
    public bool useMotor { get; set; }
    public JointMotor2D motor { get; set; } = new JointMotor2D { maxMotorTorque = 10000 };
    // The anchor's offset from the connected anchor along this body's x axis.
    public float jointTranslation => Vector2.Dot((Vector2) transform.TransformPoint(anchor) - worldConnectedAnchor, transform.right);
  }

  public static class Physics2D {
    public const int AllLayers = -1;
    public const int DefaultRaycastLayers = -5;
    // Kept as data; the step does not apply it.
    public static Vector2 gravity = new Vector2(0, -9.81f);
    // Pairs of colliders in contact, set by the host (EngineHost.touching).
    internal static readonly List<(Collider2D a, Collider2D b)> touching = new List<(Collider2D, Collider2D)>();

    // Colliders have no shapes here, so rays hit nothing, and a collider overlaps a circle when its
    // object's position lies inside it.
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
      int layerMask = DefaultRaycastLayers) => default;
    public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
      Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0
        && ((Vector2) c.transform.position - point).magnitude <= radius).ToArray();

    // The physics step: each active body moves and turns by its velocity.
    internal static void simulate(float dt) {
      foreach (Rigidbody2D b in Object.FindObjectsOfType(typeof(Rigidbody2D))) {
        if (b.velocity != Vector2.zero) b.position += b.velocity * dt;
        if (b.angularVelocity != 0) b.rotation += b.angularVelocity * dt;
      }
    }

    internal static void setTouching(Collider2D a, Collider2D b, bool value) {
      touching.RemoveAll(p => (p.a == a && p.b == b) || (p.a == b && p.b == a));
      if (value) touching.Add((a, b));
    }
  }

  // The 3D collider, only switched on and off by the code.
  public class Collider : Component {
    public bool enabled { get; set; } = true;
  }
}
