using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity.MeshGeneration;

/// <summary>Base interface for submeshed mesh generation that allows supporting different workflows.</summary>
public interface ISubmeshedMeshGenerator {
    /// <summary>
    /// Builds an instruction from a skeleton; GenerateMesh then consumes it.
    /// </summary>
    SubmeshedMeshInstruction GenerateInstruction (Skeleton skeleton);
    MeshAndMaterials GenerateMesh (SubmeshedMeshInstruction wholeMeshInstruction);

    /// <summary>
    /// Slots in this list split the skeleton into separate submeshes.
    /// </summary>
    List<Slot> Separators { get; }
}
