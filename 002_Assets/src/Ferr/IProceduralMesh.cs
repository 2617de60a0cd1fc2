using UnityEngine;

namespace Ferr
{
    /// <summary>
    /// A procedural mesh tool, generates a mesh.
    /// </summary>
    public interface IProceduralMesh
    {
        /// <summary>
        /// Raw mesh data.
        /// </summary>
        Mesh MeshData { get; }
        /// <summary>
        /// Mesh filter gameobject component the mesh resides in.
        /// </summary>
        MeshFilter MeshFilter { get; }

        /// <summary>
        /// Builds a mesh
        /// </summary>
        /// <param name="aFullBuild">Flag telling us all assets should be generated, or if it should be a quick modified rebuild.</param>
        void Build(bool aFullBuild);
    }
}
