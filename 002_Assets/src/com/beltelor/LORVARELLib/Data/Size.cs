/*
 * Size holds an integer width and height and compares, hashes and prints by both.
 */
using System;

namespace com.beltelor.LORVARELLib.Data {
  public struct Size : IEquatable<Size> {
    public readonly int width, height;

    public Size(int width, int height) {
      this.width = width;
      this.height = height;
    }

    public bool Equals(Size other) => width == other.width && height == other.height;
    public override bool Equals(object obj) => obj is Size s && Equals(s);
    /// <summary>
    /// Equal sizes combine to equal hashes.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(width, height);
    public override string ToString() => $"{nameof(Size)}({width}x{height})";
  }
}
