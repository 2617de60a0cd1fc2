/*
 * Wires a screen flow in which start opens the pony customization screen, that screen's play
 * button opens world selection, and world selection goes straight to level selection.
 */
using System.Collections.Immutable;
using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Init {
  public class ScreensInitPartPony : ScreensInitPart {
    public readonly Assets.Code.Screens.PonyCustomizeScreen.Init ponyScreen;

    public ScreensInitPartPony(
      ScreensInitPartArgs baseArgs, Assets.Code.Screens.PonyCustomizeScreen.Init ponyScreen
    ) : base(baseArgs, ImmutableList.Create<IScreen>(ponyScreen)) {
      this.ponyScreen = ponyScreen;
      ponyScreen.play.onClick.subscribe(_ => sc.changeScreen(screens.worldSelect));
    }

    protected override IUsableScreen onStartClickChangeScreen { get => ponyScreen; }
    protected override IUsableScreen onWorldSelectClickChangeScreen { get => screens.levelSelect.value; }
    /// <summary>
    /// Always empty, since this part registers no screen that picks car sprites.
    /// </summary>
    protected override Option<CarSprites> selectedCarSprites { get => F.none<CarSprites>(); }
  }
}
