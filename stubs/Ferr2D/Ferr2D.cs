// Stand-in for the Ferr2D terrain plug-in: a path of vertices and a path terrain that builds its mesh from it
// (vertices only, nothing drawn), with its terrain material.
using System.Collections.Generic;
using UnityEngine;

public class Ferr2D_Path : MonoBehaviour {
  public List<Vector2> pathVerts = new List<Vector2>();
}

public class Ferr2DT_TerrainMaterial : ScriptableObject { }

[RequireComponent(typeof(Ferr2D_Path))]
public class Ferr2DT_PathTerrain : MonoBehaviour, Ferr2D_IPath {
  Ferr2DT_TerrainMaterial terrainMaterial;

  public Ferr2D_Path Path {
    get {
      var path = GetComponent<Ferr2D_Path>();
      return path ? path : gameObject.AddComponent<Ferr2D_Path>();
    }
  }

  public Ferr2DT_TerrainMaterial TerrainMaterial {
    get => terrainMaterial;
    set => ForceMaterial(value, true);
  }

  public void ForceMaterial(Ferr2DT_TerrainMaterial material, bool forceUpdate, bool recreate = true) {
    terrainMaterial = material;
    if (forceUpdate) Build(recreate);
  }

  // The mesh holds the path's points in order, at z 0.
  public void Build(bool fullRebuild = true) {
    var mf = GetComponent<MeshFilter>();
    if (!mf) mf = gameObject.AddComponent<MeshFilter>();
    var verts = Path.pathVerts;
    var vertices = new Vector3[verts.Count];
    for (var i = 0; i < verts.Count; i++) vertices[i] = verts[i];
    mf.sharedMesh = new Mesh { name = name + " terrain", vertices = vertices };
  }
}
