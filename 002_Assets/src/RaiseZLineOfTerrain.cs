/*
 * Lets events move the Level's bottomLineZ to a new value and later restore the value it had when
 * this object woke.
 */
using Assets.Code;
using UnityEngine;

public class RaiseZLineOfTerrain : MonoBehaviour
{
    private Level level;
    private float savedZ;

    private void Awake()
    {
        // Needs a scene object named Level that carries a Level component at Awake.
        level = GameObject.Find("Level").gameObject.GetComponent<Level>();
        savedZ = level.bottomLineZ;
    }

    public void raiseZLine(float z)
    {
        level.bottomLineZ = z;
    }

    public void ResetZLine()
    {
        level.bottomLineZ = savedZ;
    }
}
