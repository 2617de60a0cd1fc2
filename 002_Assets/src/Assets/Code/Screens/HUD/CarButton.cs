using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.HUD {
  /// <summary>A car's button: its name and an image of the given size.</summary>
  public class CarButton : MonoBehaviour {
    public Text label;
    public Image image;

    public void setCar(CarSprites car, int size) {
      label.text = car.name;
      ((RectTransform) image.transform).sizeDelta = new Vector2(size, size);
    }
  }
}
