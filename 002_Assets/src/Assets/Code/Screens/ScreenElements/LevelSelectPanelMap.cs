/*
 * Copies one template button under the position transform with the same index as the level.
 * buttonPositions needs an entry for every level index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Screens.ScreenElements {
  public class LevelSelectPanelMap : LevelSelectPanelBase, IWorldBoundedScreenElement {
    public LevelButton button;
    public List<RectTransform> buttonPositions;

    protected override LevelButton createButton(int index) => Instantiate(button, buttonPositions[index]);
  }
}
