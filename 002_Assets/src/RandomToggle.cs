/*
 * When enabled, deactivates its own object with probability 1 minus randomProbability, so at 0.5
 * about half of the instances stay visible.
 */
using UnityEngine;
using AdvancedInspector;
using com.beltelor.LORVARELLib.Components.Interfaces;

[AdvancedInspector]
public class RandomToggle : MonoBehaviour, IMB_OnEnable {
    [Help(HelpType.Info, "Probability to keep object enabled, 0 - always disabled, 1 always enabled")]
    [Range(0f, 1f)]
    public float randomProbability = 0.5f;

    public void OnEnable() {
    // At 1 this test never passes, so the object always stays.
    if(Random.value > randomProbability) 
            gameObject.SetActive(false);
    }
}
