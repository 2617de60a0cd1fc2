/*
 * Groups a wagon's sprite renderers by part. It recolours them from a TrainColorsBinding found on
 * the car sprites, giving each group the material of the matching part.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars {
  // Contains train parts to access
  public class TrainWagonPartsBinding : MonoBehaviour {
    [NotNull] public SpriteRenderer[] wheels;
    [NotNull] public SpriteRenderer[] wheelProtection;
    [NotNull] public SpriteRenderer[] bigRoof;
    [NotNull] public SpriteRenderer[] door;
    [NotNull] public SpriteRenderer[] frame;
    [NotNull] public SpriteRenderer[] halfWall;
    [NotNull] public SpriteRenderer[] box;
    [NotNull] public SpriteRenderer[] smallRoof;
    [NotNull] public SpriteRenderer[] trunk;

    public void paintTrainWagonParts(CarSprites carSprites) {
      // Searches the CarSprites object and its children and uses the first binding found. If there
      // is none, nothing is repainted and an error is logged.
      var markerOpt = F.opt(carSprites.gameObject.GetComponentInChildren<TrainColorsBinding>());

      if (markerOpt.isDefined) {
        var marker = markerOpt.get;
        setMaterials(bigRoof, marker.bigRoof);
        setMaterials(box, marker.box);
        setMaterials(door, marker.door);
        setMaterials(frame, marker.frame);
        setMaterials(halfWall, marker.halfWall);
        setMaterials(smallRoof, marker.smallRoof);
        setMaterials(trunk, marker.trunk);
        setMaterials(wheelProtection, marker.wheelProtection);
        setMaterials(wheels, marker.wheels);
      } else {
        if (Log.isError) Log.error($"{nameof(TrainColorsBinding)} is not found on {nameof(CarSprites)}");
      }
    }

    static void setMaterials(IEnumerable<SpriteRenderer> renderers, Material material) {
      // An empty array changes nothing. Every renderer in a group gets the same material
      // reference.
      foreach (var renderer in renderers) renderer.material = material;
    }
  }
}
