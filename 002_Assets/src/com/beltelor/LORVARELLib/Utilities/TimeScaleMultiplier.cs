using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Utilities {
  /// <summary>
  /// One of the factors of Time.timeScale, which is the product of every active multiplier; so
  /// several parts can slow or stop time without undoing each other.
  /// </summary>
  public class TimeScaleMultiplier {
    static readonly List<TimeScaleMultiplier> all = new List<TimeScaleMultiplier>();

    public readonly float multiplier;
    bool _active;

    TimeScaleMultiplier(float multiplier) { this.multiplier = multiplier; }

    /// <summary>Stops time while active, unless another multiplier is given.</summary>
    public static TimeScaleMultiplier a(bool active, float multiplier = 0) {
      var m = new TimeScaleMultiplier(multiplier);
      all.Add(m);
      m.active = active;
      return m;
    }

    public bool active {
      get => _active;
      set {
        _active = value;
        Time.timeScale = all.Where(m => m._active).Aggregate(1f, (acc, m) => acc * m.multiplier);
      }
    }
  }
}
