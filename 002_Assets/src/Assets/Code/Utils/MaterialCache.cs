/*
 * Hands out modified copies of materials, making each pair of base material and modification once
 * and returning the stored copy on later requests. The caller's modify action applies the change
 * to a fresh copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Utils {
    /** Material must support modifications and HideFlags */
    public class MaterialCache<A> {
        readonly System.Act<Material, A> modify;
        readonly List<MatEntry> list = new List<MatEntry>();

        public MaterialCache(System.Act<Material, A> modify) {
            this.modify = modify;
        }

        public Material add(Material baseMat, A modification) {
            var id = baseMat.GetInstanceID();
            // Lookup is a linear scan that matches the base material's instance id and tests the
            // modification with Equals.
            foreach (var v in list) {
                if (v.baseMatId == id && v.modification.Equals(modification)) {
                    return v.modifiedMat;
                }
            }

            var entry = new MatEntry {
                baseMatId = id,
                modification = modification
            };

            // HideAndDontSave keeps the copy out of the hierarchy and stops it being saved with
            // the scene or project.
            var mat = new Material(baseMat) {
                hideFlags = HideFlags.HideAndDontSave,
                name = $"{baseMat.name} (Cached)"
            };
            modify(mat, modification);

            entry.modifiedMat = mat;

            list.Add(entry);
            return entry.modifiedMat;
        }

        private class MatEntry {
            public int baseMatId;
            public Material modifiedMat;
            public A modification;
        }
    }
}
