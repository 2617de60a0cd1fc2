/*
 * On Start, pushes this object's Ferr2D terrain material onto every terrain in the terrains array
 * through ForceMaterial; an empty array changes nothing.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.MiniScripts.MadMax {
    [RequireComponent(typeof(Ferr2DT_PathTerrain))]
    internal class ChangeOtherFerrMaterials : MonoBehaviour, IMB_Start {
        [SerializeField] private Ferr2DT_PathTerrain[] terrains;

        public void Start() {
            // RequireComponent ensures the terrain read here exists.
            var toSend = gameObject.GetComponent<Ferr2DT_PathTerrain>().TerrainMaterial;
            foreach (var t in terrains) {
                
                t.ForceMaterial(toSend, false, false);
            }
        }
    }
}
