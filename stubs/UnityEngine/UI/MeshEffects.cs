// Stand-in for uGUI's mesh modification: BaseMeshEffect, VertexHelper and UIVertex.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
  public struct UIVertex {
    public Vector3 position;
    public Color32 color;
    public Vector2 uv0;
  }

  // A mesh under construction: vertices and triangle indices.
  public class VertexHelper {
    internal readonly List<UIVertex> vertices = new List<UIVertex>();
    readonly List<int> indices = new List<int>();

    public void Clear() {
      vertices.Clear();
      indices.Clear();
    }

    internal void addVert(Vector3 position, Color32 color, Vector2 uv0) =>
      vertices.Add(new UIVertex { position = position, color = color, uv0 = uv0 });

    internal void addTriangle(int a, int b, int c) {
      indices.Add(a);
      indices.Add(b);
      indices.Add(c);
    }

    // The mesh as a flat triangle stream: one vertex per index.
    public void GetUIVertexStream(List<UIVertex> stream) {
      stream.Clear();
      foreach (var i in indices) stream.Add(vertices[i]);
    }

    public void AddUIVertexTriangleStream(List<UIVertex> verts) {
      var start = vertices.Count;
      vertices.AddRange(verts);
      for (var i = 0; i < verts.Count; i++) indices.Add(start + i);
    }
  }

  public abstract class BaseMeshEffect : UIBehaviour {
    public abstract void ModifyMesh(VertexHelper vh);
  }
}
