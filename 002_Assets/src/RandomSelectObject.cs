/*
 * Keeps at most one object from a list active, picked at random each time this component is
 * enabled, and lets an entry be removed from the list by its object name.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RandomSelectObject : MonoBehaviour, IMB_OnEnable {
    public GameObject[] objects;

    public void OnEnable() {
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Length-1.
        // For an empty array it returns 0 and the loop has nothing to touch.
        if (objects != null) EnableOnlyOne(Random.Range(0, objects.Length));
    }

    public void EnableOnlyOne(int index) {
        // Empty and destroyed slots are skipped. Every other object is deactivated except the one at index.
        for (int i = 0; i < objects.Length; ++i) if (objects[i] != null) objects[i].SetActive(i == index);
    }

    public void RemoveElement(string name) {
        int index = FindIndex(name);

        // 99999 is the not-found result of FindIndex, so nothing is removed in that case.
        if (index == 99999) Debug.LogError("No name was found on game object(Random Select Object): " + gameObject.name);
        else {
            List<GameObject> newList = objects.ToList();
            newList.RemoveAt(index);
            objects = newList.ToArray();
        }
    }

    /// <summary>
    /// Returns the position of the first object whose name matches.
    /// </summary>
    private int FindIndex(string name) {
        int i = 0;
        foreach (GameObject gObject in objects) {
            if (gObject != null && gObject.name == name) return i;
            i++;
        }
        return 99999;
    }
}
