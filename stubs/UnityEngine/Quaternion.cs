// Stand-in for the Unity engine's Quaternion and Matrix4x4 (Unity's Euler order: z, then x, then y).
using System;
using System.Globalization;

namespace UnityEngine {
  public struct Quaternion : IEquatable<Quaternion> {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion Euler(float x, float y, float z) {
      x *= Mathf.Deg2Rad * 0.5f; y *= Mathf.Deg2Rad * 0.5f; z *= Mathf.Deg2Rad * 0.5f;
      var qx = new Quaternion(Mathf.Sin(x), 0, 0, Mathf.Cos(x));
      var qy = new Quaternion(0, Mathf.Sin(y), 0, Mathf.Cos(y));
      var qz = new Quaternion(0, 0, Mathf.Sin(z), Mathf.Cos(z));
      return qy * qx * qz;
    }
    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

    public Vector3 eulerAngles {
      get {
        var m = Matrix4x4.Rotate(this);
        var sx = Mathf.Clamp(-m.m12, -1, 1);
        float ex = Mathf.Asin(sx), ey, ez;
        if (Math.Abs(sx) < 0.99999f) {
          ey = Mathf.Atan2(m.m02, m.m22);
          ez = Mathf.Atan2(m.m10, m.m11);
        } else {
          ey = Mathf.Atan2(-m.m20, m.m00);
          ez = 0;
        }
        return new Vector3(deg(ex), deg(ey), deg(ez));
      }
      set => this = Euler(value);
    }
    static float deg(float rad) { var d = rad * Mathf.Rad2Deg % 360f; if (d < 0) d += 360f; return d >= 359.9999f ? 0 : d; }

    public static Quaternion AngleAxis(float angle, Vector3 axis) {
      axis = axis.normalized;
      if (axis == Vector3.zero) return identity;
      var h = angle * Mathf.Deg2Rad * 0.5f;
      var s = Mathf.Sin(h);
      return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(h));
    }

    public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
      // A zero forward gives identity without a message, whereas Unity also returns identity but
      // logs that the look rotation viewing vector is zero.
      if (forward == Vector3.zero) return identity;
      var f = forward.normalized;
      var r = Vector3.Cross(upwards, f);
      if (r.sqrMagnitude < 1e-10f) return FromToRotation(Vector3.forward, f);
      r = r.normalized;
      var u = Vector3.Cross(f, r);
      return fromBasis(r, u, f);
    }

    // The rotation whose matrix has columns r, u, f.
    static Quaternion fromBasis(Vector3 r, Vector3 u, Vector3 f) {
      float m00 = r.x, m10 = r.y, m20 = r.z, m01 = u.x, m11 = u.y, m21 = u.z, m02 = f.x, m12 = f.y, m22 = f.z;
      var trace = m00 + m11 + m22;
      Quaternion q;
      if (trace > 0) {
        var s = Mathf.Sqrt(trace + 1f) * 2f;
        q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
      } else if (m00 > m11 && m00 > m22) {
        var s = Mathf.Sqrt(1f + m00 - m11 - m22) * 2f;
        q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
      } else if (m11 > m22) {
        var s = Mathf.Sqrt(1f + m11 - m00 - m22) * 2f;
        q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
      } else {
        var s = Mathf.Sqrt(1f + m22 - m00 - m11) * 2f;
        q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
      }
      return q.normalized;
    }

    public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection) {
      var a = fromDirection.normalized; var b = toDirection.normalized;
      var d = Vector3.Dot(a, b);
      if (d > 0.999999f) return identity;
      if (d < -0.999999f) {
        var axis = Vector3.Cross(Vector3.right, a);
        if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(Vector3.up, a);
        return AngleAxis(180f, axis);
      }
      return AngleAxis(Mathf.Acos(d) * Mathf.Rad2Deg, Vector3.Cross(a, b));
    }

    public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    public static float Angle(Quaternion a, Quaternion b) {
      var d = Math.Min(Math.Abs(Dot(a, b)), 1f);
      return d > 0.999999f ? 0f : Mathf.Acos(d) * 2f * Mathf.Rad2Deg;
    }
    public static Quaternion Inverse(Quaternion q) {
      var n = Dot(q, q);
      return n == 0 ? q : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
    }
    public Quaternion normalized {
      get { var m = Mathf.Sqrt(Dot(this, this)); return m < Mathf.Epsilon ? identity : new Quaternion(x / m, y / m, z / m, w / m); }
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));
    public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t) {
      var d = Dot(a, b);
      if (d < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
      if (d > 0.9995f) return LerpUnclamped(a, b, t);
      var theta = Mathf.Acos(d);
      var s = Mathf.Sin(theta);
      float wa = Mathf.Sin((1 - t) * theta) / s, wb = Mathf.Sin(t * theta) / s;
      return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb).normalized;
    }
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
    static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t) {
      if (Dot(a, b) < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
      return new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t).normalized;
    }
    public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta) {
      var angle = Angle(from, to);
      return angle == 0f ? to : SlerpUnclamped(from, to, Math.Min(1f, maxDegreesDelta / angle));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
      a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v) {
      var u = new Vector3(q.x, q.y, q.z);
      var t = 2f * Vector3.Cross(u, v);
      return v + q.w * t + Vector3.Cross(u, t);
    }

    public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
    public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
    public bool Equals(Quaternion o) => x == o.x && y == o.y && z == o.z && w == o.w;
    public override bool Equals(object o) => o is Quaternion q && Equals(q);
    public override int GetHashCode() => HashCode.Combine(x, y, z, w);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
  }

  public struct Matrix4x4 {
    public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

    public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };

    public float this[int row, int column] {
      get => values()[row + column * 4];
      set { var v = values(); v[row + column * 4] = value; this = from(v); }
    }
    float[] values() => new[] { m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33 };
    static Matrix4x4 from(float[] v) => new Matrix4x4 {
      m00 = v[0], m10 = v[1], m20 = v[2], m30 = v[3], m01 = v[4], m11 = v[5], m21 = v[6], m31 = v[7],
      m02 = v[8], m12 = v[9], m22 = v[10], m32 = v[11], m03 = v[12], m13 = v[13], m23 = v[14], m33 = v[15]
    };

    public static Matrix4x4 Rotate(Quaternion q) {
      float x = q.x, y = q.y, z = q.z, w = q.w;
      return new Matrix4x4 {
        m00 = 1 - 2 * (y * y + z * z), m01 = 2 * (x * y - z * w), m02 = 2 * (x * z + y * w),
        m10 = 2 * (x * y + z * w), m11 = 1 - 2 * (x * x + z * z), m12 = 2 * (y * z - x * w),
        m20 = 2 * (x * z - y * w), m21 = 2 * (y * z + x * w), m22 = 1 - 2 * (x * x + y * y),
        m33 = 1
      };
    }
    public static Matrix4x4 Translate(Vector3 v) { var m = identity; m.m03 = v.x; m.m13 = v.y; m.m23 = v.z; return m; }
    public static Matrix4x4 Scale(Vector3 v) => new Matrix4x4 { m00 = v.x, m11 = v.y, m22 = v.z, m33 = 1 };
    public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => Translate(pos) * Rotate(q) * Scale(s);

    public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
      var r = new float[16];
      var av = a.values(); var bv = b.values();
      for (var row = 0; row < 4; row++)
        for (var col = 0; col < 4; col++) {
          float s = 0;
          for (var k = 0; k < 4; k++) s += av[row + k * 4] * bv[k + col * 4];
          r[row + col * 4] = s;
        }
      return from(r);
    }

    public Vector3 MultiplyPoint(Vector3 p) {
      var v = MultiplyPoint3x4(p);
      var w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
      // When w is zero the point comes back undivided, unlike Unity, which always divides by w and
      // so gives non-finite components there.
      return w == 0 || w == 1 ? v : v / w;
    }
    public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
      m00 * p.x + m01 * p.y + m02 * p.z + m03,
      m10 * p.x + m11 * p.y + m12 * p.z + m13,
      m20 * p.x + m21 * p.y + m22 * p.z + m23);
    public Vector3 MultiplyVector(Vector3 v) => new Vector3(
      m00 * v.x + m01 * v.y + m02 * v.z,
      m10 * v.x + m11 * v.y + m12 * v.z,
      m20 * v.x + m21 * v.y + m22 * v.z);

    public Matrix4x4 inverse {
      get {
        // Gauss-Jordan elimination with partial pivoting, in double.
        var a = new double[4, 8];
        var v = values();
        for (var r = 0; r < 4; r++) {
          for (var c = 0; c < 4; c++) a[r, c] = v[r + c * 4];
          a[r, r + 4] = 1;
        }
        for (var c = 0; c < 4; c++) {
          var p = c;
          for (var r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
          if (Math.Abs(a[p, c]) < 1e-12) return new Matrix4x4();
          for (var k = 0; k < 8; k++) (a[c, k], a[p, k]) = (a[p, k], a[c, k]);
          var d = a[c, c];
          for (var k = 0; k < 8; k++) a[c, k] /= d;
          for (var r = 0; r < 4; r++) {
            if (r == c) continue;
            var f = a[r, c];
            for (var k = 0; k < 8; k++) a[r, k] -= f * a[c, k];
          }
        }
        var res = new float[16];
        for (var r = 0; r < 4; r++) for (var c = 0; c < 4; c++) res[r + c * 4] = (float) a[r, c + 4];
        return from(res);
      }
    }

    public override string ToString() =>
      string.Format(CultureInfo.InvariantCulture, "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
        m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
  }
}
