using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Streams the colliders that leave this object's triggers.
  /// </summary>
  public class TriggerExit2D : MonoBehaviour {
    readonly Subject<Collider2D> _triggerExit = new Subject<Collider2D>();
    public IObservable<Collider2D> triggerExit => _triggerExit;

    void OnTriggerExit2D(Collider2D collider) => _triggerExit.push(collider);
  }
}
