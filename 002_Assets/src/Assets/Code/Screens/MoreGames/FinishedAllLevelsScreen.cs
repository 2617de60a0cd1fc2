/*
 * Builds and binds the screen shown once the whole game is finished. Its only action is Home,
 * which pushes the shared home event onto the screens' event stream.
 */
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.MoreGames {
  /// <summary>Shown when every level is done; "home" goes to the start screen.</summary>
  public class FinishedAllLevelsScreen : ScreenBehaviour {
    [SerializeField] UIClickForwarder home;

    /// <summary>The plain view: a title and "Home".</summary>
    public static FinishedAllLevelsScreen create(Transform parent) {
      var go = ScreenViews.panel("FinishedAllLevelsScreen", parent);
      // It is deactivated at once, like the other screen views, so it stays hidden until the
      // screen controller shows it.
      go.SetActive(false);
      var s = go.AddComponent<FinishedAllLevelsScreen>();
      ScreenViews.text(go.transform, "Title", "All levels finished!");
      s.home = ScreenViews.button(go.transform, "Home", "Home");
      return s;
    }

    public class Init : DefaultScreen, IUsableScreen {
      readonly FinishedAllLevelsScreen backing;

      public Init(FinishedAllLevelsScreen backing, IObserver<ScreenEvent> eventStream)
        : base(ScreensEnum.FinishedAllLevels, null) {
        this.backing = backing;
        // Only the singleton event is pushed; whoever listens, the play screen among them, decides
        // what Home does.
        backing.home.onClick.subscribe(_ => eventStream.push(ScreenEventHomeClicked.instance));
      }

      public override GameObject gameObject => backing.gameObject;
    }
  }
}
