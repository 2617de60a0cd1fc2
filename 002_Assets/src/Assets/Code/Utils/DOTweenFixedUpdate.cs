/*
 * At Start, switches the tween of every animation component under this object to fixed update, and
 * components with no tween yet are skipped.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

namespace Assets.Code.Utils {
    public class DOTweenFixedUpdate : MonoBehaviour {
        void Start() {
            var tweens = GetComponentsInChildren<ABSAnimationComponent>();
            foreach (var t in tweens) {
                t.tween?.SetUpdate(UpdateType.Fixed);    
            }
        }
    }
}
