using System.Collections.Generic;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.UI {
  /// <summary>
  /// Pages of elements, one shown at a time; pages change at once. Pages lie apart by the spacings
  /// and are scaled by their distance from the shown one; with wrap around, the last page turns to
  /// the first and back.
  /// </summary>
  public class Carousel : MonoBehaviour {
    public List<GameObject> elements = new List<GameObject>();
    public float SpaceBetweenSelectedAndAdjacentPages, SpaceBetweenOtherPages;
    public float SelectedPageItemsScale = 1, AdjacentToSelectedPageItemsScale = 1, OtherPagesItemsScale = 1;
    public bool WrapAround;

    readonly IRxRef<int> _page = RxRef.a(0);
    public IRxVal<int> page => _page;
    public bool isMoving => false;

    public void setPage(int index) {
      _page.value = Mathf.Clamp(index, 0, elements.Count - 1);
      for (var i = 0; i < elements.Count; i++) {
        var distance = Mathf.Abs(i - _page.value);
        var t = elements[i].transform;
        t.localPosition = new Vector3(
          distance == 0 ? 0 : Mathf.Sign(i - _page.value) * (SpaceBetweenSelectedAndAdjacentPages + (distance - 1) * SpaceBetweenOtherPages), 0
        );
        t.localScale = Vector3.one * (
          distance == 0 ? SelectedPageItemsScale : distance == 1 ? AdjacentToSelectedPageItemsScale : OtherPagesItemsScale
        );
        elements[i].SetActive(distance == 0);
      }
    }

    public void nextPage() => setPage(WrapAround && _page.value == elements.Count - 1 ? 0 : _page.value + 1);
    public void prevPage() => setPage(WrapAround && _page.value == 0 ? elements.Count - 1 : _page.value - 1);
  }
}
