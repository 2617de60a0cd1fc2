/*
 * Each time it is enabled, waits a random delay between 0 and duringTime seconds through LORVARELLib,
 * then flips the target object's active state once.
 */
using AdvancedInspector;
using UnityEngine;
using UnityEngine.Events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;


[AdvancedInspector]
public class RandomToggleObject : MonoBehaviour, IMB_OnEnable {
    [Help(HelpType.Info, "Random time between 0 and this value")]
    public float duringTime = 1f;
    public GameObject gameObj;

    public void OnEnable() {
        ASync.WithDelayFixedUpdate(gameObject, Random.Range(0f, duringTime), toggle);
    }

    private void toggle() {
        // Reads activeSelf, so the object's own flag is inverted whatever the state of its
        // parents.
        gameObj.SetActive(!gameObj.activeSelf);
    }
}
