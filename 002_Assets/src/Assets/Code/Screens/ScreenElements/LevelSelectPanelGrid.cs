using Assets.Code.UI;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using game_general.Utils.Behaviours;
using UnityEngine;

namespace Assets.Code.Screens.ScreenElements {

public class LevelSelectPanelGrid : LevelSelectPanelBase, IWorldBoundedScreenElement {
  [SerializeField] GameObject grid;
  [SerializeField] LevelButton button;
  [AdvancedInspector.Group("Optional"), SerializeField] GameObject prevPage, nextPage;
  [AdvancedInspector.Group("Optional"), SerializeField] BlockBar pagination;
  [SerializeField] private int levelsPerScreen = 12;
  [SerializeField] private Carousel carousel;
  [SerializeField] private int carouselOffset;
  [SerializeField] private int carouselMinDistance;

  private int totalPages { get { return carousel.elements.Count; } }

  /// <summary>The plain view: the grid to copy for each page and the page buttons; the level button template stays outside.</summary>
  public static LevelSelectPanelGrid create(Transform parent) {
    var go = ScreenViews.panel("Levels", parent);
    var s = go.AddComponent<LevelSelectPanelGrid>();
    s.carousel = go.AddComponent<Carousel>();
    s.grid = ScreenViews.panel("Grid", go.transform);
    s.button = LevelButton.create(null);
    s.button.name = "LevelButtonTemplate";
    s.prevPage = ScreenViews.button(go.transform, "PrevPage", "<").gameObject;
    s.nextPage = ScreenViews.button(go.transform, "NextPage", ">").gameObject;
    return s;
  }

  /// <summary>
  /// Every levelsPerScreen levels start a page: a copy of the grid, added to the carousel, which
  /// shows one page at a time; the grid itself stays hidden.
  /// </summary>
  protected override LevelButton createButton(int index) {
    if (index % levelsPerScreen == 0) {
      grid.SetActive(false);
      var page = Instantiate(grid, grid.transform.parent);
      page.name = "Page" + (index / levelsPerScreen + 1);
      carousel.elements.Add(page);
      carousel.setPage(carousel.page.value);
      if (pagination) pagination.maxActions = (uint) totalPages;
    }
    return Instantiate(button, carousel.elements[index / levelsPerScreen].transform);
  }

  /// <summary>The optional page buttons and pagination turn the carousel; the pagination follows its page.</summary>
  protected override void Awake() {
    if (prevPage) prevPage.uiClick().subscribe(onPrevPageClick);
    if (nextPage) nextPage.uiClick().subscribe(onNextPageClick);
    if (!pagination) return;
    pagination.click.subscribe(onPaginationClick);
    carousel.page.subscribe(onPageChanged);
  }

  /// <summary>
  /// Page spacing is half the panel width plus the offset, never below the minimum distance; for
  /// example width 800 and offset 20 give 420.
  /// </summary>
  protected override void OnRectTransformDimensionsChange() {
    var rectTransform = (RectTransform) transform;
    carousel.SpaceBetweenSelectedAndAdjacentPages =
    carousel.SpaceBetweenOtherPages = Mathf.Max(carouselMinDistance, rectTransform.rect.width / 2 + carouselOffset);
  }

  private void onPrevPageClick(Unit unit) { carousel.prevPage(); }

  private void onNextPageClick(Unit unit) { carousel.nextPage(); }

  /// <summary>
  /// Pagination numbers are one-based while carousel pages are zero-based, so page 1 maps to index
  /// 0.
  /// </summary>
  private void onPaginationClick(int number) { carousel.setPage(number - 1); }

  /// <summary>
  /// Converts the zero-based page index back to the one-based block count shown.
  /// </summary>
  private void onPageChanged(int index) { pagination.activeActions = index + 1; }
}
}
