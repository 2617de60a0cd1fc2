/*
 * Spawns screen dirt when the car splashes into mud. init merges the splash streams of every
 * WaterFloatSimple under the car, keeps only events whose source is tagged "mud", passes at most
 * one per second and calls spawn for each.
 */
using System.Linq;
using Assets.Code.Utils;
using com.garmerel.ext.Car.Logic;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.GamePlugins {
  public class ScreenDirt : BaseGamePlugin {
    public float forceThreshold = 1;
    public GameObject[] dirtPrefabs;

    public override void init(BaseCar car) {
      car
        .GetComponentsInChildren<WaterFloatSimple>()
        .Select(c => c.splash)
        .ToArray()
        .joinAll()
        .filter(t => t.CompareTag("mud"))
        .onceEvery(1.second())
        .subscribe(_ => spawn());
    }

    /// <summary>
    /// Instantiates whatever dirtPrefabs.random() yields, so an empty result spawns nothing.
    /// </summary>
    void spawn() {
      foreach (var prefab in dirtPrefabs.random()) Instantiate(prefab);
    }
  }
}
