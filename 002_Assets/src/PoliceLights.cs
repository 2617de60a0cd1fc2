/*
 * On Start, spawns one copy of the policeLights object at the scene root, with no parent.
 */
using UnityEngine;

public class PoliceLights : MonoBehaviour
{
    public GameObject policeLights;

    private void Start()
    { 
        Instantiate(policeLights);
    }
}
