/*
 * Gives events an action that detaches this object from its parent and moves it to the scene root.
 */
using UnityEngine;

public class SetTransformParent : MonoBehaviour {
    public void SetNullParent() {
        gameObject.transform.parent = null;
    }
}
