/*
 * Base for behaviours that are set up with a car through init.
 */
using UnityEngine;

namespace Assets.Code.GamePlugins {
  public abstract class BaseGamePlugin : MonoBehaviour {
    public abstract void init(BaseCar car);
  }
}
