using System.Collections.Generic;
using System.Linq;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.ScreenElements;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.Forwarded {
  public class LevelSelectScreen : ScreenBehaviour {
    [SerializeField] LevelSelectPanelBase panel;

    /// <summary>The plain view: a map panel with a place for each of the given number of levels.</summary>
    public static LevelSelectScreen create(Transform parent, int levels) {
      var go = ScreenViews.panel("LevelSelectScreen", parent);
      go.SetActive(false);
      var s = go.AddComponent<LevelSelectScreen>();
      ScreenViews.text(go.transform, "Title", "Choose a level");
      var map = ScreenViews.panel("Levels", go.transform).AddComponent<LevelSelectPanelMap>();
      // A template outside the screen, as a prefab would be.
      map.button = LevelButton.create(null);
      map.button.name = "LevelButtonTemplate";
      map.buttonPositions = Enumerable.Range(1, levels)
        .Select(i => (RectTransform) ScreenViews.panel("Place" + i, map.transform).transform).ToList();
      s.panel = map;
      return s;
    }

    /// <summary>The plain view with a grid panel: pages of levels that its page buttons turn.</summary>
    public static LevelSelectScreen createGrid(Transform parent) {
      var go = ScreenViews.panel("LevelSelectScreen", parent);
      go.SetActive(false);
      var s = go.AddComponent<LevelSelectScreen>();
      ScreenViews.text(go.transform, "Title", "Choose a level");
      s.panel = LevelSelectPanelGrid.create(go.transform);
      return s;
    }

    public class Init : DefaultScreen, IUsableScreen {
      readonly LevelSelectScreen backing;
      public readonly WorldModel world;
      public IObservable<LevelId> levelClick => backing.panel.levelButtonClick;

      /// <summary>Binds every world and advanced element of the screen, the level panel among them.</summary>
      public Init(LevelSelectScreen backing, WorldModel world, Option<AdvancedGameModel> advanced)
        : base(ScreensEnum.LevelSelect, world.binding.name) {
        this.backing = backing;
        this.world = world;
        var elements = backing.GetComponentsInChildren<MonoBehaviour>(true);
        foreach (var e in elements.OfType<IWorldBoundedScreenElement>()) e.init(world);
        foreach (var model in advanced)
          foreach (var e in elements.OfType<IAdvancedScreenElement>()) e.initAdvanced(model);
      }

      public override GameObject gameObject => backing.gameObject;
    }
  }
}
