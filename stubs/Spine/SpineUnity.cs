// Stand-in for the Spine Unity runtime (spine-unity): SkeletonRenderer/SkeletonAnimation as components holding a
// skeleton (they raise their update events but draw nothing), the skeleton data asset, the atlas asset, the inspector attributes, the
// colour extensions and the mesh-generation data types.
using System;
using Spine.Unity.MeshGeneration;
using UnityEngine;

namespace Spine.Unity {
  [AttributeUsage(AttributeTargets.Field)]
  public class SpineSlot : PropertyAttribute { }

  [AttributeUsage(AttributeTargets.Field)]
  public class SpineAtlasRegion : PropertyAttribute { }

  [AttributeUsage(AttributeTargets.Field)]
  public class SpineAnimation : PropertyAttribute { }

  public static class SkeletonExtensions {
    public static void SetColor(this Skeleton skeleton, Color color) {
      skeleton.r = color.r; skeleton.g = color.g; skeleton.b = color.b; skeleton.a = color.a;
    }

    public static void SetColor(this Slot slot, Color color) {
      slot.r = color.r; slot.g = color.g; slot.b = color.b; slot.a = color.a;
    }
  }

  public class SkeletonRenderer : MonoBehaviour {
    public delegate void InstructionDelegate(SmartMesh.Instruction instruction);

    public class SmartMesh {
      public class Instruction {
        public int vertexCount;
        public readonly ExposedList<Attachment> attachments = new ExposedList<Attachment>();
        public readonly ExposedList<SubmeshInstruction> submeshInstructions = new ExposedList<SubmeshInstruction>();
      }
    }

    public SkeletonDataAsset skeletonDataAsset;
    public Skeleton skeleton;
    public Skeleton Skeleton => skeleton;

    // Makes the skeleton of the data asset, when there is one.
    public virtual void Awake() {
      if (skeletonDataAsset) skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(false));
    }

    // Takes over making the mesh: gets the attachments of the skeleton's slots, in order.
    public event InstructionDelegate GenerateMeshOverride;

    public virtual void LateUpdate() {
      if (skeleton == null || GenerateMeshOverride == null) return;
      var instruction = new SmartMesh.Instruction();
      foreach (var slot in skeleton.slots) {
        if (slot.attachment == null) continue;
        instruction.attachments.Add(slot.attachment);
        instruction.vertexCount += 4;
      }
      GenerateMeshOverride(instruction);
    }
  }

  public class TrackEntry {
    public string animationName;
    public float time;
    public float timeScaleMinimum;
  }

  public class AnimationState {
    readonly ExposedList<TrackEntry> tracks = new ExposedList<TrackEntry>();
    public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

    internal void setAnimation(string name) {
      if (tracks.Count == 0) tracks.Add(new TrackEntry());
      if (tracks[0].animationName != name) tracks[0] = new TrackEntry { animationName = name };
    }

    internal void update(float delta) {
      foreach (var t in tracks) t.time += delta;
    }
  }

  // Each frame moves the current animation's time by deltaTime × timeScale and raises the update events.
  public class SkeletonAnimation : SkeletonRenderer, ISkeletonAnimation {
    public float timeScale = 1;
    public readonly AnimationState state = new AnimationState();
    string animationName;

    public event UpdateBonesDelegate UpdateLocal;
    public event UpdateBonesDelegate UpdateWorld;
    public event UpdateBonesDelegate UpdateComplete;

    public string AnimationName {
      get => animationName;
      set { animationName = value; state.setAnimation(value); }
    }

    public virtual void Update() {
      if (skeleton == null) return;
      state.update(Time.deltaTime * timeScale);
      UpdateLocal?.Invoke(this);
      UpdateWorld?.Invoke(this);
      UpdateComplete?.Invoke(this);
    }
  }

  public class SkeletonDataAsset : ScriptableObject {
    public SkeletonData skeletonData = new SkeletonData();
    public SkeletonData GetSkeletonData(bool quiet) => skeletonData;
  }

  public class AtlasAsset : ScriptableObject {
    public Atlas atlas = new Atlas();

    public Atlas GetAtlas() => atlas;

    // A quad for the named region with the material of its page; an unknown region gives an empty mesh and no material.
    public Mesh GenerateMesh(string name, Mesh mesh, out Material material) {
      if (mesh == null) mesh = new Mesh { name = name };
      var region = atlas.FindRegion(name);
      material = region?.page?.rendererObject as Material;
      mesh.vertices = region == null ? new Vector3[0] : new[] {
        new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(-0.5f, 0.5f, 0)
      };
      return mesh;
    }
  }
}

namespace Spine.Unity.MeshGeneration {
  public class SubmeshInstruction {
    public Material material;
    public int startSlot, endSlot;
  }

  public class SubmeshedMeshInstruction {
    public int vertexCount;
    public readonly ExposedList<Attachment> attachmentList = new ExposedList<Attachment>();
    public readonly ExposedList<SubmeshInstruction> submeshInstructions = new ExposedList<SubmeshInstruction>();
  }

  public struct MeshAndMaterials {
    public readonly Mesh mesh;
    public readonly Material[] materials;
    public MeshAndMaterials(Mesh mesh, Material[] materials) { this.mesh = mesh; this.materials = materials; }
  }
}
