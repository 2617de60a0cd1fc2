/*
 * Runs its events only while the checked object is neither null nor destroyed, by Unity's object
 * truth test.
 */
using AdvancedInspector;
using UnityEngine;

namespace Code.events {
  public class CodeEventIfObjectAlive : CodeEvent {
    [SerializeField] private Object objectToCheck;
    [SerializeField] private CodeEvent[] codeEvents;

    public override void onEvent() {
      if (objectToCheck) codeEvents.invoke();
    }
  }
}
