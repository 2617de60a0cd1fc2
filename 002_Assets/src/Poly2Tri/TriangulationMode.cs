namespace Poly2Tri;

/// <summary>
/// Triangulation mode
/// </summary>
public enum TriangulationMode
{
    /// <summary>
    /// Unconstrained mode, triangulate any pointset
    /// </summary>
    Unconstrained,
    /// <summary>
    /// Constrained mode, require the pointsets to hold extra information
    /// about segments.
    /// </summary>
    Constrained,
    /// <summary>
    /// Polygon mode, triangulate the area defined by the polyline set
    /// </summary>
    Polygon
}
