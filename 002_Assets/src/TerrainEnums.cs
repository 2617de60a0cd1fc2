/// <summary>
/// The direction of the normal, top, left, etc.
/// </summary>
public enum Ferr2DT_TerrainDirection
{
    /// <summary>
    /// Top through Bottom take the values 0 to 3 from their declaration order.
    /// </summary>
    Top,
    Left,
    Right,
    Bottom,
    /// <summary>
    /// None is pinned at 100, which leaves room for directions between Bottom and it.
    /// </summary>
    None = 100
}

/// <summary>
/// How should the bottom of the terrain be filled in?
/// </summary>
public enum Ferr2DT_FillMode
{
    Closed,     // Both collider and mesh are closed types
    Skirt,      // A long strip goes down for geometric shapes 
    None,       // Open on bottom
    InvertedClosed, // A giant skirt.
    FillOnlyClosed, // Fill on bottom, for path based objects
    FillOnlySkirt   // Fill on bottom for path based objects (aka WALL MODE)
}
