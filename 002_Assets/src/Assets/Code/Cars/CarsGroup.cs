/*
 * A ScriptableObject asset, made from the "Cars Group" create-menu entry, that holds a list of
 * CarSprites.
 */
using AdvancedInspector;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Cars {
  [CreateAssetMenu(menuName = "Cars Group")]
  [AdvancedInspector(true)]
  public class CarsGroup : ScriptableObject {
    public List<CarSprites> carList;
  }
}
