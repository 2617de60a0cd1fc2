// Stand-in for the Unity engine's Animator as a data holder: parameters are kept, nothing is animated.
using System.Collections.Generic;

namespace UnityEngine {
  public class Animator : Behaviour {
    Dictionary<string, float> floats = new Dictionary<string, float>();

    public void SetFloat(string name, float value) => floats[name] = value;
    public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
  }
}
