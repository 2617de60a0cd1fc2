/*
 * Base for level-select panels. Subclasses supply how each level button is made and placed. On
 * init it builds one button per level, reports clicks on unlocked levels through levelButtonClick,
 * and rebinds every button to the world on init and on each enable.
 */
using System.Collections.Generic;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine.EventSystems;

namespace Assets.Code.Screens.ScreenElements {
  public abstract class LevelSelectPanelBase : UIBehaviour, IWorldBoundedScreenElement {
    protected readonly List<LevelButton> buttons = new List<LevelButton>();
    protected readonly Subject<LevelId> _levelButtonClick = new Subject<LevelId>();
    public Observable<LevelId> levelButtonClick { get { return _levelButtonClick; } }

    private WorldModel world;

    /// <summary>
    /// Makes a button for each level the world has; a click on an unlocked one is pushed.
    /// </summary>
    public void init(WorldModel world) {
      this.world = world;
      // Starting from buttons.Count means a second init only adds buttons for levels beyond those
      // already built. For example, with 10 buttons and 12 levels it creates indices 10 and 11,
      // and earlier click subscriptions stay in place.
      for (var i = buttons.Count; i < world.binding.numberOfLevels; i++) {
        var level = new LevelId(i);
        var button = createButton(i);
        // unlocked is read at click time, so a level unlocked after creation becomes clickable
        // without rebuilding.
        button.gameObject.uiClick().subscribe(_ => { if (button.unlocked) _levelButtonClick.push(level); });
        buttons.Add(button);
      }
      refresh();
    }

    protected abstract LevelButton createButton(int index);

    /// <summary>
    /// Before the first init the button list is empty, so this refresh does nothing.
    /// </summary>
    protected override void OnEnable() {
      refresh();
    }

    protected void refresh() {
      for (var i = 0; i < buttons.Count; i++) {
        buttons[i].setWorld(world, new LevelId(i));
      }
    }
  }
}
