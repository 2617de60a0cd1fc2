using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  public class StartScreen : ScreenBehaviour {
    [SerializeField] UIClickForwarder _play, _moreGames;

    /// <summary>The plain view: a title, "Play" and "More games".</summary>
    public static StartScreen create(Transform parent) {
      var go = ScreenViews.panel("StartScreen", parent);
      go.SetActive(false);
      var s = go.AddComponent<StartScreen>();
      ScreenViews.text(go.transform, "Title", "Start");
      s._play = ScreenViews.button(go.transform, "Play", "Play");
      s._moreGames = ScreenViews.button(go.transform, "MoreGames", "More games");
      return s;
    }

    public class Init : DefaultScreen, IStartScreen {
      readonly StartScreen backing;
      public IObservable<Unit> play => backing._play.onClick;
      public IObservable<Unit> moreGames => backing._moreGames.onClick;

      public Init(StartScreen backing) : base(ScreensEnum.Start, null) {
        this.backing = backing;
        showTLPXPromo(false);
      }

      public override GameObject gameObject => backing.gameObject;
      public override bool backButtonEnabled(GameFlavor flavor) => false;

      public void showTLPXPromo(bool showLORVARELXpromo) =>
        backing._moreGames.gameObject.SetActive(showLORVARELXpromo);
    }
  }
}
