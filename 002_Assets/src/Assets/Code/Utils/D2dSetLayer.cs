/*
 * After a destructible splits, copies each piece's layer onto that piece's first child so the
 * child's layer matches the piece.
 */
using System.Collections.Generic;
using Destructible2D;
using UnityEngine;

namespace Assets.Code.Utils {
    [RequireComponent(typeof(D2dDestructible))]
    public class D2dSetLayer : MonoBehaviour {
        void OnEnable() {
            // The listener is added on enable and removed on disable, so toggling the component
            // does not register it twice.
            GetComponent<D2dDestructible>().OnEndSplit.AddListener(endSplit);
        }

        void OnDisable() {
            GetComponent<D2dDestructible>().OnEndSplit.RemoveListener(endSplit);
        }

        void endSplit(List<D2dDestructible> objects) {
            foreach (var o in objects) {
                if(o.transform.childCount > 0) o.transform.GetChild(0).gameObject.layer = o.gameObject.layer;
            }
        }
    }
}
