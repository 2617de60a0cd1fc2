/*
 * Target counts down hit points and fires code events. TargetAreaCollider tracks tagged colliders
 * that carry a Target and are inside a trigger body, updated from trigger enter and exit streams,
 * and reports the one nearest a point.
 */
using AdvancedInspector;
using Code.events;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Transformers {
  public class Target : MonoBehaviour {
    [SerializeField]
    private int hitPoints = 1;
    [SerializeField, CreateDerived]
    private CodeEvent[] onHit;
    [SerializeField, CreateDerived]
    private CodeEvent[] onDestroy;

    public void hit() {
      hitPoints--;
      onHit.invoke();
      // onDestroy fires only when the count reaches exactly zero, so with 3 hit points it fires on
      // the third hit. Later hits go negative without firing it again, and a starting value of 0
      // never fires it.
      if (hitPoints == 0)
        onDestroy.invoke();
    }
  }

  public class TargetAreaCollider {
    private readonly List<Tpl<Collider2D, Target>> targets;
    private readonly string tag;

    public TargetAreaCollider(Rigidbody2D colliderBody, string tag) {
      targets = new List<Tpl<Collider2D, Target>>();
      this.tag = tag;

      colliderBody.gameObject
                  .EnsureComponent<Utils.TriggerEnter2D>()
                  .triggerEnter
                  .filter(isRightTag)
                  .subscribe(c => {
                    // Colliders without a Target are not recorded. Re-entering adds another entry,
                    // and exit removes every entry for that collider.
                    foreach (var target in F.opt(c.GetComponent<Target>())) {
                      targets.Add(F.t(c, target));
                    }
                  });

      colliderBody.gameObject
                  .EnsureComponent<Utils.TriggerExit2D>()
                  .triggerExit
                  .filter(isRightTag)
                  .subscribe(c => targets.RemoveAll(t => t._1 == c));
    }

    private bool isRightTag(Collider2D collider) => collider.CompareTag(tag);

    private void removeInvalidTargets() =>
      targets.RemoveAll(t => !t._1 || !t._1.isActiveAndEnabled);

    public Option<Target> closestTarget(Vector3 to) {
      // Destroyed or inactive colliders are dropped first so they are never returned.
      removeInvalidTargets();
      if (targets.Any()) {
        var closest = targets[0]._2;
        var shortestDistance = float.MaxValue;
        foreach (var t in targets) {
          // Squared distance to the collider's transform keeps the same ordering without a square
          // root, and starting from float.MaxValue lets the first finite distance win.
          var candidateDistance = (t._1.transform.position - to).sqrMagnitude;
          if (candidateDistance < shortestDistance) {
            closest = t._2;
            shortestDistance = candidateDistance;
          }
        }

        return closest.some();
      } else return F.none<Target>();
    }
  }
}
