// Stand-in for the TypeSafe plug-in's SortingLayer: a sorting layer's name and id, as the generated SRSortingLayers holds them.
namespace TypeSafe {
  public sealed class SortingLayer {
    public readonly string name;
    public readonly int id;

    public SortingLayer(string name, int id) {
      this.name = name;
      this.id = id;
    }

    public static explicit operator int(SortingLayer layer) => layer.id;
  }
}
