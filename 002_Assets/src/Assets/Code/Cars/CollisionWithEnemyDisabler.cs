/*
 * Debounces contact with enemies in FixedUpdate. When body has touched the enemy or enemy-wheel
 * layers for collisionFrames consecutive steps, floaters is switched off and the triggers object
 * on. The switch is reversed after at least disabledFrames steps, once triggers no longer touch
 * those layers.
 */
using UnityEngine;

namespace Assets.Code.Cars {
  public class CollisionWithEnemyDisabler : MonoBehaviour {

    public Rigidbody2D body;
    public GameObject floaters;
    public Rigidbody2D triggers;
    public int collisionFrames;
    public int disabledFrames;

    private readonly int layerMask = SRLayers.Enemy_Wheel.mask | SRLayers.Enemy.mask;
    private bool disabled;
    private int disabledFor;
    private int collidingFor;

    internal void FixedUpdate() {
      if (!disabled) {
        if (body.IsTouchingLayers(layerMask)) {
          // The pre-increment means a collisionFrames of 0 or 1 disables on the first touching
          // step, and a value of 3 on the third consecutive one.
          if (++collidingFor >= collisionFrames) {
            changeState(true);
          }
        } else {
          collidingFor = 0;
        }
      } else {
        if (++disabledFor >= disabledFrames) {
          if (!triggers.IsTouchingLayers(layerMask)) {
            changeState(false);
          }
        }
      }
    }

    void changeState(bool disable) {
      disabled = disable;
      disabledFor = 0;
      collidingFor = 0;
      floaters.SetActive(!disable);
      triggers.gameObject.SetActive(disable);
    }
  }
}
