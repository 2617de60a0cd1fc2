/*
 * Win-screen car button that shows a car skin's prefab through setCar and exposes close and play
 * click forwarders.
 */
using Assets.Code.Models;
using Assets.Code.Screens.HUD;
using com.beltelor.LORVARELLib.Components;
using UnityEngine.UI;

namespace Assets.Code.Screens.LevelFinish {
  public class CarButtonWon : CarButton {
    public UIClickForwarder close;
    public UIClickForwarder play;
    
    public void setModel(CarsSkinModel model) {
      setCar(model.prefab, 30);
    }
  }
}
