/*
 * Reverses the vertex order of this object's Ferr2D path when SwapCordinates runs, so A, B, C
 * becomes C, B, A.
 */
using System.Collections.Generic;
using AdvancedInspector;
using UnityEngine;

namespace Assets.MiniScripts.Util {
    [RequireComponent(typeof(Ferr2D_Path))]
    internal class SwapPlacesFerrPath : MonoBehaviour {
        private Ferr2D_Path _fPath;
        private List<Vector2> _savedPath;

        [Inspect]
        public void SwapCordinates() {
            
            _fPath = gameObject.GetComponent<Ferr2D_Path>();
            // The copy is needed because writing in place would overwrite vertices before they are
            // read.
            _savedPath = new List<Vector2>();
            foreach (var item in _fPath.pathVerts) {
                _savedPath.Add(item);
            }

            var realSizeOfPath = _fPath.pathVerts.Count;

            foreach (var item in _savedPath) {
                // Fills from the last index down, so the copy's first vertex lands at the end.
                _fPath.pathVerts[--realSizeOfPath] = item;
            }
            
            
        }
    }
}
