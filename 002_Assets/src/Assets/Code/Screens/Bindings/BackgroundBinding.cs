using Code.events;
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  /// <summary>A world background's events, run when the play screen comes and goes.</summary>
  public class BackgroundBinding : MonoBehaviour {
    public CodeEvent[] onPlayScreen, outOfPlayScreen;
  }
}
