/*
 * Unity component that stores one star count on its object.
 */
using UnityEngine;

namespace Assets.Code {
    public class CarUnlockCondition : MonoBehaviour {

        public int starCount;
    }
}
