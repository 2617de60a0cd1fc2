/*
 * Runs its events when all, or any, of the listed objects are neither null nor destroyed.
 */
using System.Linq;
using AdvancedInspector;
using UnityEngine;

namespace Code.events {
  public class CodeEventIfObjectsAlive : CodeEvent {
    enum Mode : byte {
      All,
      Any
    }

    [SerializeField] private Object[] objectsToCheck;
    [SerializeField] private CodeEvent[] codeEvents;
    [SerializeField] private Mode mode = Mode.All;

    public override void onEvent() {
      if (codeEvents.isSet() && check()) codeEvents.invoke();
    }

    /// <summary>
    /// An empty list passes in All mode and fails in Any mode.
    /// </summary>
    private bool check() => mode == Mode.All
      ? objectsToCheck.All(o => o)
      : objectsToCheck.Any(o => o);
  }
}
