/*
 * Builds a mesh with its materials from a start-to-end range of submesh instructions, with normals
 * generated when GenerateNormals is set.
 */
using UnityEngine;

namespace Spine.Unity.MeshGeneration;

public interface ISubmeshSetMeshGenerator {
    MeshAndMaterials GenerateMesh (ExposedList<SubmeshInstruction> instructions, int startSubmesh, int endSubmesh);

    bool GenerateNormals { get; set; }
}
