using System.Collections.Generic;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.UI {
  /// <summary>Pages of elements, one shown at a time; pages change at once.</summary>
  public class Carousel : MonoBehaviour {
    public List<GameObject> elements = new List<GameObject>();
    public float SpaceBetweenSelectedAndAdjacentPages, SpaceBetweenOtherPages;

    readonly IRxRef<int> _page = RxRef.a(0);
    public IRxVal<int> page => _page;
    public bool isMoving => false;

    public void setPage(int index) {
      _page.value = Mathf.Clamp(index, 0, elements.Count - 1);
      for (var i = 0; i < elements.Count; i++) elements[i].SetActive(i == _page.value);
    }

    public void nextPage() => setPage(_page.value + 1);
    public void prevPage() => setPage(_page.value - 1);
  }
}
