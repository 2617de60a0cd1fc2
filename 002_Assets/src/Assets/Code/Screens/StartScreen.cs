/*
 * Builds the start screen in code and wires it. It creates "Play", "More games" and two on/off
 * toggles, and binds the toggles both ways to the music and sound settings. "Play" and "More
 * games" clicks are exposed as observables to the caller.
 */
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// The scene part of the start screen, holding the buttons and toggles that Init wires.
  /// </summary>
  public class StartScreen : ScreenBehaviour {
    [SerializeField] UIClickForwarder _play, _moreGames;
    [SerializeField] ToggleBinding _music, _sounds;

    /// <summary>The plain view: a title, "Play", "More games" and the music and sounds toggles.</summary>
    public static StartScreen create(Transform parent) {
      var go = ScreenViews.panel("StartScreen", parent);
      go.SetActive(false);
      var s = go.AddComponent<StartScreen>();
      ScreenViews.text(go.transform, "Title", "Start");
      s._play = ScreenViews.button(go.transform, "Play", "Play");
      s._moreGames = ScreenViews.button(go.transform, "MoreGames", "More games");
      s._music = toggle(go.transform, "Music");
      s._sounds = toggle(go.transform, "Sounds");
      return s;
    }

    /// <summary>
    /// Each toggle is a button with "on" and "off" child texts, which setEnabled switches between.
    /// </summary>
    static ToggleBinding toggle(Transform parent, string name) {
      var t = ScreenViews.button(parent, name, name).gameObject.AddComponent<ToggleBinding>();
      t.whenEnabled = ScreenViews.text(t.transform, "On", "on").gameObject;
      t.whenDisabled = ScreenViews.text(t.transform, "Off", "off").gameObject;
      return t;
    }

    /// <summary>The toggle shows the setting, and a click flips it.</summary>
    static void bind(ToggleBinding toggle, IRxRef<bool> setting) {
      // The subscription lasts while the toggle object is alive, so a destroyed screen stops
      // following the setting.
      setting.subscribeWhileAlive(toggle, toggle.setEnabled);
      toggle.uiClick.subscribe(_ => setting.value = !setting.value);
    }

    public class Init : DefaultScreen, IStartScreen {
      readonly StartScreen backing;
      public IObservable<Unit> play => backing._play.onClick;
      public IObservable<Unit> moreGames => backing._moreGames.onClick;

      public Init(StartScreen backing) : base(ScreensEnum.Start, null) {
        this.backing = backing;
        // "More games" starts hidden until showTLPXPromo(true) is called.
        showTLPXPromo(false);
        bind(backing._music, Settings.musicEnabled);
        bind(backing._sounds, Settings.soundsEnabled);
      }

      public override GameObject gameObject => backing.gameObject;
      /// <summary>
      /// The start screen ignores the back button in every flavour.
      /// </summary>
      public override bool backButtonEnabled(GameFlavor flavor) => false;

      public void showTLPXPromo(bool showLORVARELXpromo) =>
        backing._moreGames.gameObject.SetActive(showLORVARELXpromo);
    }
  }
}
