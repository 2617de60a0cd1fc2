/*
 * Builds one button per world and connects each to a world model. Each label follows the world's
 * unlocked state and gets " (locked)" appended while locked. A click pushes that world to
 * worldClick, and subscribers decide what to do with it.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  public class WorldSelectScreen : ScreenBehaviour {
    [SerializeField] List<UIClickForwarder> _worlds = new List<UIClickForwarder>();

    /// <summary>The plain view: one button per world, "World1", "World2", …</summary>
    public static WorldSelectScreen create(Transform parent, int worldCount) {
      var go = ScreenViews.panel("WorldSelectScreen", parent);
      go.SetActive(false);
      var s = go.AddComponent<WorldSelectScreen>();
      ScreenViews.text(go.transform, "Title", "Choose a world");
      // The buttons are numbered from 1, so worldCount 3 gives World1, World2 and World3.
      for (var i = 0; i < worldCount; i++)
        s._worlds.Add(ScreenViews.button(go.transform, "World" + (i + 1), ""));
      return s;
    }

    public class Init : DefaultScreen, IUsableScreen {
      readonly WorldSelectScreen backing;
      readonly Subject<WorldModel> _worldClick = new Subject<WorldModel>();
      public IObservable<WorldModel> worldClick => _worldClick;

      /// <summary>Each button names its world and says when the world is locked.</summary>
      public Init(WorldSelectScreen backing, IEnumerable<WorldModel> worlds) : base(ScreensEnum.WorldSelect, null) {
        this.backing = backing;
        // Zip stops at the shorter list, so extra buttons get no label or handler and extra worlds
        // get no button.
        foreach (var t in worlds.Zip(backing._worlds, (w, b) => (w, b))) {
          var (world, button) = t;
          // The label is rewritten on each change of the unlocked state.
          world.isUnlocked.subscribe(unlocked =>
            ScreenViews.setLabel(button, world.binding.name + (unlocked ? "" : " (locked)"))
          );
          // A click pushes the world even when it is locked.
          button.onClick.subscribe(_ => _worldClick.push(world));
        }
      }

      public override GameObject gameObject => backing.gameObject;
    }
  }
}
