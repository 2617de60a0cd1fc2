/*
 * Republishes a body's 2D collision callbacks as observables: collisionEnter gets only first
 * contacts, while collisionEnterStay gets both first and ongoing contacts.
 */
using System;
using UnityEngine;

namespace Assets.Code.Utils {
    using com.beltelor.LORVARELLib.Reactive;
    class Collision2DObs : MonoBehaviour {
        Subject<Collision2D> _collisionEnterStay;
        /// <summary>
        /// Each subject is made on the first read of its property, and until then the matching
        /// callbacks push nothing.
        /// </summary>
        public IObservable<Collision2D> collisionEnterStay =>
            _collisionEnterStay ?? (_collisionEnterStay = new Subject<Collision2D>());
        
        Subject<Collision2D> _collisionEnter;
        public IObservable<Collision2D> collisionEnter =>
            _collisionEnter ?? (_collisionEnter = new Subject<Collision2D>());

        void OnCollisionEnter2D(Collision2D collision) {
            _collisionEnter?.push(collision);
            _collisionEnterStay?.push(collision);
        }

        void OnCollisionStay2D(Collision2D collision) {
            _collisionEnterStay?.push(collision);
        }
    }
}
