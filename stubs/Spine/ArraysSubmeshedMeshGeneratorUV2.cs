// Stand-in for spine-unity's ArraysSubmeshedMeshGeneratorUV2: makes a mesh of a quad per attachment of the
// instruction and takes the submeshes' materials, in order; no vertex maths.
using UnityEngine;

namespace Spine.Unity.MeshGeneration {
  public class ArraysSubmeshedMeshGeneratorUV2 {
    public bool PremultiplyVertexColors { get; set; } = true;

    public MeshAndMaterials GenerateMesh(SubmeshedMeshInstruction instruction) {
      var mesh = new Mesh { vertices = new Vector3[instruction.attachmentList.Count * 4] };
      var materials = new Material[instruction.submeshInstructions.Count];
      for (var i = 0; i < materials.Length; i++) materials[i] = instruction.submeshInstructions[i].material;
      return new MeshAndMaterials(mesh, materials);
    }
  }
}
