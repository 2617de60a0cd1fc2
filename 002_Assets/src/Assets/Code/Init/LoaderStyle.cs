/*
 * Holds one graphic style for the loading bar, as an asset created from the editor menu.
 */
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;
using AdvancedInspector;

namespace Assets.Code.Init {
  [CreateAssetMenu(menuName = "Loader Style")]
  [AdvancedInspector(true)]
  public class LoaderStyle : ScriptableObject {
    public GraphicStyle loadingBarStyle;
  }
}
