// Stand-in for the TypeSafe plug-in's Layer: a physics layer's name and index, as the generated SRLayers holds them.
namespace TypeSafe {
  public struct Layer {
    public readonly string name;
    public readonly int index;

    public Layer(string name, int index) {
      this.name = name;
      this.index = index;
    }

    public int mask => 1 << index;

    public static implicit operator int(Layer layer) => layer.index;
  }
}
