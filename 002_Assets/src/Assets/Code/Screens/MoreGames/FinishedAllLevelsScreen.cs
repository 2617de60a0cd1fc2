using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.MoreGames {
  /// <summary>Shown when every level is done; "home" goes to the start screen.</summary>
  public class FinishedAllLevelsScreen : ScreenBehaviour {
    [SerializeField] UIClickForwarder home;

    public class Init : DefaultScreen, IUsableScreen {
      readonly FinishedAllLevelsScreen backing;

      public Init(FinishedAllLevelsScreen backing, IObserver<ScreenEvent> eventStream)
        : base(ScreensEnum.FinishedAllLevels, null) {
        this.backing = backing;
        backing.home.onClick.subscribe(_ => eventStream.push(ScreenEventHomeClicked.instance));
      }

      public override GameObject gameObject => backing.gameObject;
    }
  }
}
