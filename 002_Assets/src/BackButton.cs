/*
 * Exposes the back button's down/up forwarder and two serialized arrays of events for press and
 * release, each behind a read-only accessor.
 */
using Code.events;
using com.beltelor.LORVARELLib.Components;
using JetBrains.Annotations;
using UnityEngine;

public class BackButton : MonoBehaviour {
  [NotNull] public UIDownUpForwarder button;

  [SerializeField, AdvancedInspector.CreateDerived]
  CodeEvent[] _buttonPressed;
  [SerializeField, AdvancedInspector.CreateDerived]
  CodeEvent[] _buttonReleased;
  public CodeEvent[] buttonPressed => _buttonPressed;
  public CodeEvent[] buttonReleased => _buttonReleased;

}
