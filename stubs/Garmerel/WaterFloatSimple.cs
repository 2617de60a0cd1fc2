// Stand-in for the WaterFloatSimple component of the com.garmerel car extension: water that reports
// what splashes into it.
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.garmerel.ext.Car.Logic {
  public class WaterFloatSimple : MonoBehaviour {
    readonly Subject<Collider2D> _splash = new Subject<Collider2D>();
    /// <summary>Each collider that enters the water.</summary>
    public IObservable<Collider2D> splash => _splash;

    void OnTriggerEnter2D(Collider2D other) => _splash.push(other);
  }
}
