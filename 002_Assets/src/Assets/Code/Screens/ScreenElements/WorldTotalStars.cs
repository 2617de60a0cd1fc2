/*
 * Keeps the text showing the world's total star count for as long as this component is alive.
 */
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.ScreenElements {
  internal class WorldTotalStars : MonoBehaviour, IWorldBoundedScreenElement {
    public Text text;
    public void init(WorldModel world) {
      world.totalStars.subscribeWhileAlive(this, num => {
        text.text = num.ToString();
      });
    }
  }
}
