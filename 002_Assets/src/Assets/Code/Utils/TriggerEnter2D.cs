using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Streams the colliders that enter this object's triggers.
  /// </summary>
  public class TriggerEnter2D : MonoBehaviour {
    readonly Subject<Collider2D> _triggerEnter = new Subject<Collider2D>();
    public IObservable<Collider2D> triggerEnter => _triggerEnter;

    void OnTriggerEnter2D(Collider2D collider) => _triggerEnter.push(collider);
  }
}
