/*
 * Shows only the fog blocks whose level range contains the world's completed-level count, and sets
 * the scroll content's width from the matching block. It updates on each new count for as long as
 * this component is alive.
 */
using System;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code.Screens.ScreenElements {
  internal class AdvancedMapFog : MonoBehaviour, IWorldBoundedScreenElement {
    [Serializable]
    internal class FogBlockData {
      public GameObject go;
      public int minLevel;
      public int maxLevel;
      public int scrollWidth;
    }

    public FogBlockData[] blockDatas;
    public RectTransform scrollContent;

    public void init(WorldModel world) {
      world.levelsCompleted.subscribeWhileAlive(this, level => {
        foreach (var blockData in blockDatas) {
          var show =
            level >= blockData.minLevel && level <= blockData.maxLevel;
          if (blockData.go) blockData.go.SetActive(show);
          // If ranges overlap, the last matching block in the array sets the width. If none
          // matches, the width stays as it was.
          if (show)
            scrollContent.sizeDelta = new Vector2(blockData.scrollWidth, scrollContent.sizeDelta.y);
        }
      });
    }
  }
}
