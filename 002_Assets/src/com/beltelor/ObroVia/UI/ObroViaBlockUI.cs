/*
 * Gives other code read-only access to a spinner Image assigned in the Unity inspector.
 */
using UnityEngine;

namespace com.beltelor.ObroVia.UI {
  public class ObroViaBlockUI : MonoBehaviour {
    [SerializeField]
    private UnityEngine.UI.Image _spinner;

    public UnityEngine.UI.Image spinner {
      get => _spinner;
    }
  }
}
