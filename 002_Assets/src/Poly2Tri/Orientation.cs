using System.Runtime.CompilerServices;

namespace Poly2Tri;

/// <summary>
/// CW is 0, so an unset Orientation reads as clockwise.
/// </summary>
public enum Orientation
{
    /// <summary>
    /// Clock wise
    /// </summary>
    CW,
    CCW,
    Collinear
}
