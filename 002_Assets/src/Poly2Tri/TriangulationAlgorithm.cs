namespace Poly2Tri;

/// <summary>
/// DTSweep is the only member and therefore also the default value.
/// </summary>
public enum TriangulationAlgorithm
{
    /// <summary>
    /// Sweep and Advancing Front algorithm
    /// </summary>
    DTSweep    
}
