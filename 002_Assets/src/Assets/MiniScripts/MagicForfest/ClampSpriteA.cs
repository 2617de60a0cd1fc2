/*
 * Snaps the SpriteRenderer's alpha to fully clear or fully opaque when ClampAlpha is called,
 * keeping the RGB values.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.MiniScripts.MagicForfest {
    [RequireComponent(typeof(SpriteRenderer))]
    internal class ClampSpriteA: MonoBehaviour, IMB_Awake {
        private SpriteRenderer _sr;

        public void Awake() {
           _sr = gameObject.GetComponent<SpriteRenderer>();
        }

        public void ClampAlpha() {
            // 0.5 counts as clear: alpha 0.5 becomes 0, 0.51 becomes 1; Awake must have run to
            // fill _sr.
            if(_sr.color.a <= 0.5f)
                _sr.color = new Vector4(_sr.color.r, _sr.color.g, _sr.color.b, 0f);
            else
                _sr.color = new Vector4(_sr.color.r, _sr.color.g, _sr.color.b, 1f);
        }
    }
}
