/*
 * Builds a Unity Mesh from a skeleton, with a write-only Scale and read access to the last mesh
 * built.
 */
using UnityEngine;

namespace Spine.Unity.MeshGeneration;

	public interface ISimpleMeshGenerator {
		float Scale { set; }
		Mesh GenerateMesh (Skeleton skeleton);
		Mesh LastGeneratedMesh { get; }
	}
