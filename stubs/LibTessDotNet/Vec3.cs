// Stand-in for the LibTessDotNet tessellation library's vector type.
namespace LibTessDotNet {
  public struct Vec3 {
    public float X, Y, Z;
  }
}
