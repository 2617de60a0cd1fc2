/*
 * Builds a carousel of car buttons from the world's cars and reports which car was clicked.
 * createScreen first copies any car select settings from the game config onto this component and
 * its carousel, and only then builds Init. Init's constructor reads carsPerPage to split the
 * buttons into pages, so the settings count only because they are applied before Init is made. The
 * static create builds the same view in code for use without a prefab.
 */
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.HUD;
using Assets.Code.UI;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Forwarded {
  /// <summary>The world's cars in carousel pages; a click on a car is pushed.</summary>
  public class CarSelectScreenFKR : CarSelectScreenBase {
    [SerializeField] CarButton carButton;
    [SerializeField] int carsPerPage = 4;

    /// <summary>The game's car select config, when it has one, sets the cars per page and the carousel's layout.</summary>
    public override CarSelectScreenBase.Init createScreen(
      WorldModel world, IGameSpecificConfig config, CyteRo analytics, Camera canvasCamera, IRxVal<ScreenPosition> mouse
    ) {
      // F.opt of a failed cast is empty, so a config of another type leaves the serialized values
      // as they are; the loop body runs at most once.
      foreach (var cfg in F.opt(config as FKRsGameConfig).map(c => c.carSelectCfg)) {
        carsPerPage = (int) cfg.itemsPerPage;
        carousel.WrapAround = cfg.wrapCarouselAround;
        carousel.SelectedPageItemsScale = cfg.selectedPageItemsScale;
        carousel.AdjacentToSelectedPageItemsScale = cfg.adjacentToSelectedPageItemsScale;
        carousel.OtherPagesItemsScale = cfg.otherPagesItemsScale;
        carousel.SpaceBetweenSelectedAndAdjacentPages = cfg.spaceBetweenSelectedAndAdjacentPages;
        carousel.SpaceBetweenOtherPages = cfg.spaceBetweenOtherPages;
      }
      return new Init(this, world, canvasCamera, mouse);
    }

    /// <summary>The plain view: a title and the pages; the car button template stays outside.</summary>
    public static CarSelectScreenFKR create(int carsPerPage) {
      var go = ScreenViews.panel("CarSelectScreen", null);
      // The object is deactivated before components are added, so their Awake and OnEnable wait
      // until the screen is shown.
      go.SetActive(false);
      var s = go.AddComponent<CarSelectScreenFKR>();
      s.carsPerPage = carsPerPage;
      ScreenViews.text(go.transform, "Title", "Choose a car");
      s.carousel = ScreenViews.panel("Pages", go.transform).AddComponent<Carousel>();
      s.controllerScrolling = go.AddComponent<ControllerScrolling>();
      // With no parent, the template stays outside the pages; Init clones it once per car.
      var button = ScreenViews.button(null, "CarButtonTemplate", "");
      s.carButton = button.gameObject.AddComponent<CarButton>();
      s.carButton.label = button.GetComponentInChildren<Text>();
      s.carButton.image = button.GetComponent<Image>();
      return s;
    }

    public new class Init : CarSelectScreenBase.Init {
      readonly CarSelectScreenFKR backing;

      /// <summary>Buttons are named "Car1", "Car2", … in world order, and say when the car is locked.</summary>
      public Init(CarSelectScreenFKR backing, WorldModel world, Camera canvasCamera, IRxVal<ScreenPosition> mouse)
        : base(backing, canvasCamera, mouse) {
        this.backing = backing;
        var cars = world.carsSkinModels.ToList();
        for (var i = 0; i < cars.Count; i++) {
          // A new page starts every carsPerPage cars: with 4 per page and 10 cars, Page1 holds
          // Car1 to Car4, Page2 Car5 to Car8 and Page3 Car9 and Car10.
          if (i % backing.carsPerPage == 0)
            carousel.elements.Add(ScreenViews.panel("Page" + (i / backing.carsPerPage + 1), carousel.transform));
          var car = cars[i];
          // Each button goes into the newest page, which is the last element added.
          var button = Instantiate(backing.carButton, carousel.elements.Last().transform);
          button.name = "Car" + (i + 1);
          button.setCar(car.prefab, 100);
          // Each lock state the subscription gives rewrites the label that setCar wrote, adding "
          // (locked)" while the car is locked.
          car.isUnlocked.subscribe(unlocked => button.label.text = car.prefab.name + (unlocked ? "" : " (locked)"));
          button.gameObject.uiClick().subscribe(_ => _carClick.push(car));
        }
        // The page count is the number of pages actually made, three in the example above.
        pageCount.value = carousel.elements.Count;
        carousel.setPage(0);
      }

      public override GameObject gameObject => backing.gameObject;
    }
  }
}
