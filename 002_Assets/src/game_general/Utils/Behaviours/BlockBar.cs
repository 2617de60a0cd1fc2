/*
 * Shows a fractional value as a row of blocks, one per whole unit, built by cloning a template
 * block, and reports a tapped block as its 1-based number. The template is registered lazily, from
 * Awake or the first use of maxActions, which seeds the block list, the colours and the tap
 * stream. maxActions then clones or destroys blocks at the end of the list, and it, activeActions
 * and setColors push fresh fill values (and colours) into every block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using static com.beltelor.LORVARELLib.Extensions.ColorExts;
using static com.beltelor.LORVARELLib.Extensions.UIExts;
using static com.beltelor.LORVARELLib.Logger.Log;
using Object = UnityEngine.Object;
using static com.beltelor.LORVARELLib.Functional.F;
using static UnityEngine.Mathf;

namespace game_general.Utils.Behaviours {
  using com.beltelor.LORVARELLib.Reactive;
  public class BlockBar : MonoBehaviour, IMB_Start, IMB_Awake {
    [SerializeField, NotNull, FormerlySerializedAs("firstBlock")]
    private BlockBarElement _firstBlock;
    /// <summary>
    /// Reading this forces the lazy setup, so the template is always the first list entry before
    /// any clone is added.
    /// </summary>
    private BlockBarElement firstBlock => firstBlockL.get;
    [SerializeField] private Color inactiveColor = new Color(1f, 1f, 1f, 0.3f);
    [SerializeField] private bool activeOnlyLast;
    private readonly LazyVal<BlockBarElement> firstBlockL;
    private readonly List<BlockBarElement> blockList = new List<BlockBarElement>();
    private Color activeColor;
    private Color backgroundColor;
    private float _activeActions = 1;

    private readonly Subject<int> _click = new Subject<int>();
    public IObservable<int> click => _click;

    private BlockBar() {
      // Runs once: the template's current bar and background colours become the active and
      // background colours, and a tap on the template pushes 1.
      firstBlockL = lazy(() => {
        blockList.Add(_firstBlock);
        activeColor = _firstBlock.bar.color;
        backgroundColor = _firstBlock.backgroundColor;
        _firstBlock.gameObject.uiClick().subscribe(_ => _click.push(1));
        refreshColors();
        return _firstBlock;
      });
    }

    public void Awake() => firstBlockL.getM();

    public void Start() => refreshValues();

    public float activeActions {
      get { return _activeActions; }
      set {
        if (_activeActions == value) return;
        _activeActions = value;
        refreshValues();
      }
    }

    private void refreshValues() {
      // The number of blocks needed to show the value, clamped to the block count with a warning.
      var activeBlocks = (uint) CeilToInt(activeActions);
      if (maxActions < activeBlocks) {
        if (isWarn) warn($"{nameof(BlockBar)}({name}) active={activeActions} when max={maxActions}!");
        activeBlocks = maxActions;
      }

      // Example: 2.5 lights 3 blocks. Indexes 0 and 1 get 1, or 0 with activeOnlyLast, and index 2
      // gets 2.5 minus Floor(2.49999), which is 0.5. For 3.0 the small offset makes the last block
      // 1 rather than 0. With 0, the unsigned activeBlocks minus 1 wraps, so no index matches and
      // every block gets 0.
      for (var blockInd = 0; blockInd < blockList.Count; blockInd++) {
        blockList[blockInd].value = blockInd == (activeBlocks - 1)
          ? activeActions - Floor(activeActions - 0.00001f)
          : activeOnlyLast ? 0 : blockInd < activeBlocks ? 1 : 0;
      }
    }

    private void refreshColors() {
      for (int blockInd = 0; blockInd < blockList.Count; blockInd++) {
        var block = blockList[blockInd];
        block.activeColor = activeColor;
        block.inactiveColor = inactiveColor;
        block.backgroundColor = backgroundColor;
      }
    }

    public void setColors(Color active, Color inactive, Color background) {
      activeColor = active;
      inactiveColor = inactive;
      backgroundColor = background;
      refreshColors();
      refreshValues();
    }

    public void setColors(Color active) {
      // The inactive and background colours take the active colour with their current alpha
      // values.
      setColors(active, active.withAlpha(inactiveColor.a), active.withAlpha(backgroundColor.a));
    }

    public uint maxActions {
      get { return (uint) blockList.Count; }
      set {
        // At least one block is always kept, so the template itself is never destroyed.
        value = Math.Max(value, 1);
        while (blockList.Count < value) {
          var block = Object.Instantiate(firstBlock);
          block.transform.SetParent(transform, false);
          block.activeColor = activeColor;
          block.inactiveColor = inactiveColor;
          block.backgroundColor = backgroundColor;
          block.value = 0;
          blockList.Add(block);
          // Captured per block, so the clone just added reports its own 1-based position.
          var number = blockList.Count;
          block.gameObject.uiClick().subscribe(_ => _click.push(number));
        }

        while (blockList.Count > value) {
          Object.Destroy(blockList.Last().gameObject);
          blockList.RemoveAt(blockList.Count - 1);
        }
        refreshValues();
      }
    }

    public void withEachElement<T>(Act<T> f) where T : BlockBarElement {
      foreach (var elem in blockList) {
        foreach (var t in opt(elem as T)) f(t);
      }
    }

    public void withIndElement<T>(int ind, Act<T> f) where T : BlockBarElement {
      foreach (var elem in opt(blockList[ind] as T)) f(elem);
    }
  }
}
