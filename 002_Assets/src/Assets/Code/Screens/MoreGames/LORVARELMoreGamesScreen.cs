/*
 * Builds and binds the more games screen: a text listing the games from a promo config that loads
 * later, and a Home button that pushes the shared home event. The list can appear after the screen
 * is already shown, because it is filled only when the config's future completes.
 */
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Init;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.MoreGames {
  /// <summary>The maker's other games, from the promo config once it is loaded; "home" goes to the start.</summary>
  public class LORVARELMoreGamesScreen : ScreenBehaviour {
    [SerializeField] UIClickForwarder home;
    [SerializeField] Text games;

    /// <summary>The plain view: a title, the games and "Home".</summary>
    public static LORVARELMoreGamesScreen create(Transform parent) {
      var go = ScreenViews.panel("MoreGamesScreen", parent);
      go.SetActive(false);
      var s = go.AddComponent<LORVARELMoreGamesScreen>();
      ScreenViews.text(go.transform, "Title", "More games");
      s.games = ScreenViews.text(go.transform, "Games", "");
      s.home = ScreenViews.button(go.transform, "Home", "Home");
      return s;
    }

    public class InitBase : DefaultScreen, IUsableScreen {
      readonly LORVARELMoreGamesScreen backing;

      public InitBase(
        LORVARELMoreGamesScreen backing, CyteRo analytics, IDelayedInitSubsystem<TLPXPromoConfig> promoConfig,
        IObserver<ScreenEvent> eventStream, Camera canvasCamera, IRxVal<ScreenPosition> mouse
      ) : base(ScreensEnum.MoreGames, null) {
        this.backing = backing;
        // Home is bound once, in the constructor, for the whole life of the screen.
        backing.home.onClick.subscribe(_ => eventStream.push(ScreenEventHomeClicked.instance));
        // Until the future completes, the list is empty; after that it holds one game per line.
        promoConfig.future.onComplete(cfg => backing.games.text = string.Join("\n", cfg.games));
      }

      public override GameObject gameObject => backing.gameObject;
    }
  }
}
