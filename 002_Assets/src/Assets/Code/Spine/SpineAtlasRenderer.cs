/*
 * Draws one atlas region as a mesh, using a MeshFilter and MeshRenderer added in Awake. refresh
 * regenerates the mesh and writes the two colors into it via SpineHelpers. Once a material
 * prototype is set, refresh also swaps in a material converted from that prototype. Each setter
 * stores its value and then calls refresh.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Spine {
  public class SpineAtlasRenderer : MonoBehaviour {
    [SerializeField] AtlasAsset atlasAsset;
    [SerializeField, SpineAtlasRegion] string atlasRegion;
    [SerializeField] Color color1;
    [SerializeField] Color color2;

    MeshFilter mf;
    MeshRenderer mr;
    Material materialPrototype;
   
    internal void Awake() {
      mf = gameObject.AddComponent<MeshFilter>();
      mr = gameObject.AddComponent<MeshRenderer>();
      refresh();
    }

    void refresh() {
      Material material;
      mf.mesh = atlasAsset.GenerateMesh(atlasRegion, mf.sharedMesh, out material);
      SpineHelpers.setMesh2Colors(mf.mesh, color1, color2);
      if (material != null && materialPrototype != null) {
        material = SpineAttachmentMaterial.convertMaterial(material, materialPrototype);
      }
      mr.material = material;
    }

    public void set2Colors(Color color1, Color color2) {
      this.color1 = color1; 
      this.color2 = color2;
      refresh();
    }

    public void setAtlasRegion(string atlasRegion) {
      this.atlasRegion = atlasRegion;
      refresh();
    }

    public void setMaterialPrototype(Material materialPrototype) {
      this.materialPrototype = materialPrototype;
      refresh();
    }
  }
}
