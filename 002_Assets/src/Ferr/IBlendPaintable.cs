using UnityEngine;

namespace Ferr
{
    /// <summary>
    /// How a mesh is painted on varies, this interface allows it to be done through the 2dti system.
    /// </summary>
    public interface IBlendPaintable
    {
        /// <summary>
        /// When true, does not permit using generic painting function, but uses custom painting routine.
        /// </summary>
        bool OverridePainting { get; }

        /// <summary>
        /// Called immediately before painting to mesh.  This is called for all meshes, regardless if multiple objects get selected.
        /// </summary>
        /// <param name="aBrushPoint">Point hit with tool</param>
        /// <param name="aBrushSize">Size of the brush</param>
        /// <param name="aBrushStrength">Strength of brush, between 0 and 1</param>
        /// <param name="aColor">Color to paint with.</param>
        void OnPaint(Vector3 aBrushPoint, float aBrushSize, float aBrushStrength, Color aColor);

        /// <summary>
        /// Called when this is set to be the object being painted on.
        /// </summary>
        bool OnSetPaintObject();

        /// <summary>
        /// Called when the mouse is first held down with the paint tool.
        /// </summary>
        void OnBeginPaint();

        /// <summary>
        /// Called when the mouse releases the paint tool.
        /// </summary>
        void OnEndPaint();
    }
}
