/*
 * Component holding a Rigidbody2D and two position vectors, with no methods.
 */
using UnityEngine;

namespace Assets.Code.Utils {
    class MouseDrag : MonoBehaviour {
        Rigidbody2D body;
        Vector3 localPos, mousePos;
    }
}
