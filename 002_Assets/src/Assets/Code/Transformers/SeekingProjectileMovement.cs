/*
 * Moves a projectile each frame toward a Target, along a fixed direction, or onward after its
 * target is gone. The MonoBehaviour only holds settings and relays Update through onUpdate. Init
 * places the projectile, hooks the movement and schedules a hit after selfDestroyDelay. A hit
 * raises onHit, then the code events; Dispose unhooks the movement and stops the delayed hit.
 */
using AdvancedInspector;
using Code.events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using System;
using UnityEngine;

namespace Assets.Code.Transformers {
  public class SeekingProjectileMovement : MonoBehaviour, IMB_Update {
    public class Init : IDisposable {
      private readonly SeekingProjectileMovement backing;
      private readonly Either<Target, Vector3> target;
      private readonly com.beltelor.LORVARELLib.Concurrent.Coroutine selfDestroyCor;
      private Vector3 lastFramePos;

      public Init(SeekingProjectileMovement backing, Either<Target, Vector3> target, Vector3 startPos) {
        this.backing = backing;
        this.target = target;
        backing.transform.position = startPos;
        backing.onUpdate += update;
        lastFramePos = new Vector3();
        selfDestroyCor = ASync.WithDelay(backing.selfDestroyDelay,
                                         hit,
                                         backing);
      }

      private void update() {
        // A destroyed Target compares false, so the projectile keeps its last movement. Because
        // lastFramePos starts at the origin, that direction on a first update is the projectile's
        // position.
        var direction = target.fold(
          t => t ? t.transform.position - backing.transform.position
                 : backing.transform.position - lastFramePos,
          dir => dir);

        var delta = direction.normalized * backing.speed * Time.deltaTime;
        backing.projectileImage.rotation = Quaternion.LookRotation(delta) * Quaternion.Euler(0, -90, 0);

        // Hits when this frame's step reaches past the target: with speed 10 and a 0.02 s frame
        // the step is 0.2, so a target 0.15 away is hit. Fixed-direction projectiles hit only
        // through the delay.
        if (direction.sqrMagnitude < delta.sqrMagnitude && target.isLeft) {
          var t = target.__unsafeGetLeft;
          if (t) t.hit();
          hit();
        }
        lastFramePos = backing.transform.position;
        backing.transform.Translate(delta);
      }

      private void hit() {
        onHit?.Invoke();
        backing.onHitCodeEvent.invoke();
      }

      public void Dispose() {
        backing.onUpdate -= update;
        selfDestroyCor.stop();
      }

      public event Action onHit;
    }

    [SerializeField, NotNull]
    private Transform projectileImage;
    [SerializeField]
    private int speed;
    [SerializeField]
    private float selfDestroyDelay = 1f;
    [SerializeField, CreateDerived]
    private CodeEvent[] onHitCodeEvent;

    event Action onUpdate;

    public void Update() => onUpdate?.Invoke();
  }
}
