/*
 * Wraps a level as two ints: LevelId is its index in its world from 0, and LevelNumber is the
 * number players see, from 1. Both compare and hash by their int.
 */
using System;

namespace Assets.Code.Models {
  /// <summary>A level as players count them, from 1.</summary>
  public struct LevelNumber : IEquatable<LevelNumber> {
    public readonly int value;

    public LevelNumber(int value) { this.value = value; }

    public bool Equals(LevelNumber other) => value == other.value;
    public override bool Equals(object obj) => obj is LevelNumber n && Equals(n);
    public override int GetHashCode() => value;
    /// <summary>
    /// Only LevelNumber defines == and !=; LevelId compares through Equals.
    /// </summary>
    public static bool operator ==(LevelNumber a, LevelNumber b) => a.value == b.value;
    public static bool operator !=(LevelNumber a, LevelNumber b) => a.value != b.value;
    public override string ToString() => $"{nameof(LevelNumber)}({value})";
  }

  /// <summary>A level's index in its world, from 0.</summary>
  public struct LevelId : IEquatable<LevelId> {
    public readonly int id;

    public LevelId(int id) { this.id = id; }

    /// <summary>
    /// Adds one, e.g. LevelId(0) becomes LevelNumber(1); no conversion back is defined.
    /// </summary>
    public static explicit operator LevelNumber(LevelId id) => new LevelNumber(id.id + 1);

    public bool Equals(LevelId other) => id == other.id;
    public override bool Equals(object obj) => obj is LevelId i && Equals(i);
    public override int GetHashCode() => id;
    public override string ToString() => $"{nameof(LevelId)}({id})";
  }
}
