// Stand-in for the Destructible2D plug-in: a destructible sprite's end-of-split event (no cutting; the host invokes it).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Destructible2D {
  public class D2dDestructible : MonoBehaviour {
    public class SplitEvent : UnityEvent<List<D2dDestructible>> { }
    public SplitEvent OnEndSplit = new SplitEvent();
  }
}
