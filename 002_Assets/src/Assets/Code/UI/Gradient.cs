/*
 * Mesh effects that recolour the vertices of interface graphics. GradientBase reads the mesh as a
 * flat triangle stream, lets a subclass rewrite that list, then rebuilds the mesh from it. Each
 * subclass gives GradientHelper a function of a vertex colour and a blend value t. In that
 * function, t = 0 takes bottomColor and t = 1 takes topColor.
 */
namespace Assets.Code.UI
{
    using System.Collections.Generic;
    using com.beltelor.LORVARELLib.Debug;
    using com.beltelor.LORVARELLib.Extensions;
    using UnityEngine;
    using UnityEngine.UI;

    public abstract class GradientBase : BaseMeshEffect
    {

        public override void ModifyMesh(VertexHelper vh)
        {
            // When the effect is inactive, the mesh is left untouched.
            if (!this.IsActive())
                return;

            var vertexList = new List<UIVertex>();
            vh.GetUIVertexStream(vertexList);

            this.ModifyVertices(vertexList);

            // Clearing first keeps the rewritten triangles from being added on top of the original
            // ones.
            vh.Clear();
            vh.AddUIVertexTriangleStream(vertexList);
        }

        public abstract void ModifyVertices(List<UIVertex> vertexList);
    }

    [AddComponentMenu("UI/Effects/Gradient Multiply HSV")]
    public class GradientMultiplyHSV : GradientBase
    {
        [SerializeField] Color topColor = Color.white;
        [SerializeField] Color bottomColor = Color.black;

        public override void ModifyVertices(List<UIVertex> vertexList)
        {
            Color hsvA = topColor.RGBToHSV();
            Color hsvB = bottomColor.RGBToHSV();
            // The blended hue is added to the vertex hue, while saturation and value are
            // multiplied. With the white and black defaults the result is greyscale, with value
            // scaled from 0 at t = 0 up to the original at t = 1.
            GradientHelper.modifyVertices(vertexList, (c, t) => {
              var hsvC = ((Color) c).RGBToHSV();
              var hsvT = Color.Lerp(hsvB, hsvA, t);
              return ColorExts.HSVToRGB(
                new Color(hsvC.r + hsvT.r, hsvC.g * hsvT.g, hsvC.b * hsvT.b)
              );
            });
        }


    }

    [AddComponentMenu("UI/Effects/Gradient Multiply")]
    public class GradientMultiply : GradientBase
    {
        public Color32 topColor = Color.white;
        public Color32 bottomColor = Color.black;

        public override void ModifyVertices(List<UIVertex> vertexList)
        {
            GradientHelper.modifyVertices(vertexList, (c, t) => mult(c, Color32.Lerp(bottomColor, topColor, t)));
        }

        /// <summary>
        /// Each channel is multiplied and then divided by 256, so 255 × 255 gives 254: even white
        /// times white darkens slightly.
        /// </summary>
        Color32 mult(Color32 a, Color32 b) {
            return new Color32(
                (byte)((a.r * b.r) / 256), (byte)((a.g * b.g) / 256), (byte)((a.b * b.b) / 256), (byte)((a.a * b.a) / 256)
            );
        }
    }
}
