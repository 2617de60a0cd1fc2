/*
 * Takes over mesh building for a Spine SkeletonAnimation. Once hooked through setAnimation, each
 * GenerateMeshOverride call passes its instruction to meshGenerate. meshGenerate copies the
 * instruction into a reused buffer, builds a mesh with an ArraysSubmeshedMeshGeneratorUV2, and
 * puts the mesh and materials on this object's MeshFilter and MeshRenderer. Awake must run before
 * the first meshGenerate, since it creates the buffer and the generator.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using com.beltelor.LORVARELLib.Extensions;
using Spine.Unity.MeshGeneration;
using Attachment = Spine.Attachment;

namespace Assets.Code.Pony
{
  public class PonySkinHelper : MonoBehaviour, IMB_Awake
  {
    #region Setup

    private readonly LazyVal<MeshFilter> mf;
    private readonly LazyVal<MeshRenderer> mr;
    private SubmeshedMeshInstruction submeshInstructions;

    private PonySkinHelper()
    {
      // The GetComponent calls are wrapped in lazy values, so they run on first use rather than
      // during construction.
      mf = F.lazy(GetComponent<MeshFilter>);
      mr = F.lazy(GetComponent<MeshRenderer>);
    }

    public void Awake()
    {
      this.submeshInstructions = new SubmeshedMeshInstruction();
      generator = new ArraysSubmeshedMeshGeneratorUV2() { PremultiplyVertexColors = false };
    }

    #endregion

    public void meshGenerate(global::Spine.Unity.SkeletonRenderer.SmartMesh.Instruction instruction)
    {
      submeshInstructions.vertexCount = instruction.vertexCount;

      submeshInstructions.attachmentList.Clear(true);
      submeshInstructions.attachmentList.AddRange(instruction.attachments);

      submeshInstructions.submeshInstructions.Clear(true);
      submeshInstructions.submeshInstructions.AddRange(instruction.submeshInstructions);

      var mesh = generator.GenerateMesh(submeshInstructions);
      mf.get.mesh = mesh.mesh;
      mr.get.sharedMaterials = mesh.materials;
    }

    private global::Spine.Unity.SkeletonAnimation previousAnim;
    private ArraysSubmeshedMeshGeneratorUV2 generator;

    public void setAnimation(global::Spine.Unity.SkeletonAnimation anim)
    {
      // Hooks only when the animation differs from the last one and moves the handler off the old
      // animation, so calling again with the same animation adds nothing.
      if (previousAnim != null) {
        if (previousAnim != anim)
        {
        previousAnim.GenerateMeshOverride -= meshGenerate;
        anim.GenerateMeshOverride += meshGenerate;
        mr.get.enabled = true;
        }
      }
      else {
        anim.GenerateMeshOverride += meshGenerate;
        mr.get.enabled = true;
      }

      previousAnim = anim;
    }
  }
}
