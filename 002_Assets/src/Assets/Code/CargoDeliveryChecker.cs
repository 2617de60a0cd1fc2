/*
 * Reports whether cargo sits inside a circle. On every read, hasCargo queries all 2D colliders
 * overlapping checkRadius around checkCenter and is true if any of them carries cargoTag. It also
 * exposes a coin multiplier for failure, 0.1 by default.
 */
using System.Linq;
using AdvancedInspector;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code {
  [AdvancedInspector(true)]
  public class CargoDeliveryChecker : MonoBehaviour, IMB_OnDrawGizmosSelected {
    [SerializeField]
    Transform checkCenter;
    [SerializeField]
    float checkRadius;
    [SerializeField, TextField(TextFieldType.Tag)]
    string cargoTag;

    [SerializeField] float _coinMultiplierOnFailure=.1f;
    public float coinMultiplierOnFailure { get { return _coinMultiplierOnFailure; } }

    [Inspect, ReadOnly]
    public bool hasCargo {
      // Each read is a fresh physics query. An empty area or a missing tag gives false.
      get { return Physics2D.OverlapCircleAll(checkCenter.position, checkRadius).Any(c => c.gameObject.CompareTag(cargoTag)); }
    }

    public void OnDrawGizmosSelected() {
      
    }
  }
}
