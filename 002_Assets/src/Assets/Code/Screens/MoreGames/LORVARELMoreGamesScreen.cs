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

    public class InitBase : DefaultScreen, IUsableScreen {
      readonly LORVARELMoreGamesScreen backing;

      public InitBase(
        LORVARELMoreGamesScreen backing, CyteRo analytics, IDelayedInitSubsystem<TLPXPromoConfig> promoConfig,
        IObserver<ScreenEvent> eventStream, Camera canvasCamera, IRxVal<ScreenPosition> mouse
      ) : base(ScreensEnum.MoreGames, null) {
        this.backing = backing;
        backing.home.onClick.subscribe(_ => eventStream.push(ScreenEventHomeClicked.instance));
        promoConfig.future.onComplete(cfg => backing.games.text = string.Join("\n", cfg.games));
      }

      public override GameObject gameObject => backing.gameObject;
    }
  }
}
