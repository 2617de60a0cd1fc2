// Stand-in for the Unity engine's AnimationCurve and Keyframe (Hermite evaluation between keys, clamped outside).
using System;
using System.Linq;

namespace UnityEngine {
  public struct Keyframe {
    public float time, value, inTangent, outTangent;
    public Keyframe(float time, float value) : this(time, value, 0, 0) { }
    public Keyframe(float time, float value, float inTangent, float outTangent) {
      this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
    }
  }

  [Serializable]
  public class AnimationCurve {
    Keyframe[] m_Keys;
    public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
    public AnimationCurve() : this(new Keyframe[0]) { }

    public Keyframe[] keys {
      get => (Keyframe[]) m_Keys.Clone();
      set => m_Keys = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToArray();
    }
    public int length => m_Keys.Length;
    public Keyframe this[int index] => m_Keys[index];

    public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
    /// <summary>
    /// A key at a time that is already taken is added beside the old one here, and the first index
    /// with that time is returned; Unity adds nothing and returns -1.
    /// </summary>
    public int AddKey(Keyframe key) {
      keys = m_Keys.Append(key).ToArray();
      return Array.FindIndex(m_Keys, k => k.time == key.time);
    }

    public float Evaluate(float time) {
      var k = m_Keys;
      if (k.Length == 0) return 0;
      if (time <= k[0].time) return k[0].value;
      if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
      var i = 1;
      while (k[i].time < time) i++;
      Keyframe a = k[i - 1], b = k[i];
      var dt = b.time - a.time;
      if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
      var t = (time - a.time) / dt;
      float t2 = t * t, t3 = t2 * t;
      return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * a.outTangent * dt
        + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * b.inTangent * dt;
    }

    public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
      new AnimationCurve(new Keyframe(timeStart, valueStart, 0, 0), new Keyframe(timeEnd, valueEnd, 0, 0));
    public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
      var s = timeEnd == timeStart ? 0 : (valueEnd - valueStart) / (timeEnd - timeStart);
      return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, s), new Keyframe(timeEnd, valueEnd, s, 0));
    }
    public static AnimationCurve Constant(float timeStart, float timeEnd, float value) =>
      new AnimationCurve(new Keyframe(timeStart, value, 0, 0), new Keyframe(timeEnd, value, 0, 0));
  }
}
