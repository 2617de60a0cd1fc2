using UnityEngine;

namespace Code.Cars.events {
  /// <summary>
  /// An effect of the player car's hit points; onHpChanged gets each new value.
  /// </summary>
  public abstract class CarEventOnHpChange : MonoBehaviour {
    public abstract void onHpChanged(uint newHp);
  }
}
