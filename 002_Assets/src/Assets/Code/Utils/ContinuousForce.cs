/*
 * Pushes its Rigidbody2D with a constant force on every physics step. The body is cached in Start
 * and kept protected so the speed-limited subclass can read it.
 */
using System.Xml.Schema;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Utils {
    [RequireComponent(typeof(Rigidbody2D))]
    public class ContinuousForce : MonoBehaviour, IMB_Start, IMB_FixedUpdate {
        protected Rigidbody2D body;

        [SerializeField] Vector2 movement = Vector2.right;
        
        public void Start() {
            body = GetComponent<Rigidbody2D>();
        }
        
        public void FixedUpdate() {
            body.AddForce(movement);
        }
    }
}
