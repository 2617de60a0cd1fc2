/*
 * Builds the pony customise screen in code and runs it. create lays out the panel, the category
 * tabs and a hidden item button. Init clones that button once for each item and colour pair and
 * maps each clone back to its pair. A tab click shows only the clones whose item belongs to that
 * category. An item click equips an unlocked item, or unlocks a free one after a watched rewarded
 * video. Each equip saves the skin to prefs and reapplies it to the pony skeleton, and becoming
 * active reads the prefs before showing the last tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Pony;
using Assets.Code.Screens.enums;
using Assets.Code.Spine;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia.AdNetworks;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  /// <summary>
  /// The pony customise screen: the pony, a tab per item category, the items of the chosen tab in
  /// each colour; "play" goes on to world select.
  /// </summary>
  public class PonyCustomizeScreen : ScreenBehaviour {
    /// <summary>
    /// Init pairs each item with each colour, so 3 items and 4 colours give 12 buttons.
    /// </summary>
    [Serializable]
    public class Item {
      public string name, atlasRegion;
      public float iconScale = 1;
      /// <summary>How the item is had while it is not unlocked.</summary>
      public PonyItemButton.LockType lockType;
    }

    [Serializable]
    public class ColorTabData {
      public Color colorDark, colorLight;
      public Material material;
      public int index;
    }

    /// <summary>
    /// The value each cloned button maps to; PonyItemData is built from it for the button's name,
    /// its equipped check and its unlock state.
    /// </summary>
    public class ItemWithColor {
      public readonly Item item;
      public readonly ColorTabData colorData;

      public ItemWithColor(Item item, ColorTabData colorData) {
        this.item = item;
        this.colorData = colorData;
      }
    }

    [SerializeField] UIClickForwarder _play;
    [SerializeField] SkeletonAnimation pony;
    /// <summary>One a category, in the order of <see cref="PonySkin.allItemCategories"/>.</summary>
    [SerializeField] PonyTabButton[] tabs;
    [SerializeField] Transform itemsParent;
    /// <summary>
    /// Kept inactive, so the clones Init makes are inactive too until showTab activates the ones in
    /// the chosen category.
    /// </summary>
    [SerializeField] PonyItemButton itemTemplate;
    [SerializeField] Item[] items;
    [SerializeField] List<ColorTabData> colors;

    /// <summary>The plain view: a title, the pony of the skeleton, the tabs, an item button in each colour, and "Play".</summary>
    public static PonyCustomizeScreen create(Transform parent, SkeletonDataAsset ponySkeleton, Item[] items, List<ColorTabData> colors) {
      var go = ScreenViews.panel("PonyCustomizeScreen", parent);
      go.SetActive(false);
      var s = go.AddComponent<PonyCustomizeScreen>();
      ScreenViews.text(go.transform, "Title", "Your pony");
      s._play = ScreenViews.button(go.transform, "Play", "Play");
      s.pony = ScreenViews.panel("Pony", go.transform).AddComponent<SkeletonAnimation>();
      s.pony.gameObject.AddComponent<MeshFilter>();
      s.pony.gameObject.AddComponent<MeshRenderer>();
      s.pony.skeletonDataAsset = ponySkeleton;
      var tabs = ScreenViews.panel("Tabs", go.transform).transform;
      // Tabs are made in category order, so tabs[i] matches allItemCategories[i]; Init and showTab
      // both index by that match.
      s.tabs = PonySkin.allItemCategories.Select(category => {
        var tab = ScreenViews.button(tabs, category, category).gameObject.AddComponent<PonyTabButton>();
        tab.back = tab.GetComponent<Image>();
        tab.icon = ScreenViews.panel("Icon", tab.transform).AddComponent<Image>();
        return tab;
      }).ToArray();
      s.itemsParent = ScreenViews.panel("Items", go.transform).transform;
      var button = s.itemTemplate = ScreenViews.button(go.transform, "ItemButton", "").gameObject.AddComponent<PonyItemButton>();
      button.gameObject.SetActive(false);
      button.atlasRenderer = ScreenViews.panel("Icon", button.transform).AddComponent<SpineAtlasRenderer>();
      button.equippedImage = ScreenViews.text(button.transform, "Equipped", "equipped").gameObject;
      button.getFreeImage = ScreenViews.text(button.transform, "GetFree", "free").gameObject;
      button.getPremiumImage = ScreenViews.text(button.transform, "GetPremium", "premium").gameObject;
      button.sparkles = ScreenViews.panel("Sparkles", button.transform).AddComponent<ParticleSystem>();
      s.items = items;
      s.colors = colors;
      return s;
    }

    public class Init : DefaultScreen, IUsableScreen {
      readonly PonyCustomizeScreen backing;
      readonly Future<LORVARELAds> ads;
      readonly PonySkin skin;
      /// <summary>
      /// Holds which item and colour pairs have been unlocked; lockType checks it and the
      /// rewarded-video path writes to it.
      /// </summary>
      readonly PonyUnlockables unlockables = new PonyUnlockables("pony-unlocks");
      /// <summary>
      /// The only link from a clicked clone back to its item and colour, used by click, showTab and
      /// refreshButtons.
      /// </summary>
      readonly Dictionary<PonyItemButton, ItemWithColor> buttons = new Dictionary<PonyItemButton, ItemWithColor>();
      /// <summary>
      /// Kept across activations so the screen reopens on the last chosen tab; it starts on the
      /// first category.
      /// </summary>
      string tab = PonySkin.allItemCategories[0];
      public UIClickForwarder play => backing._play;

      public Init(PonyCustomizeScreen backing, Future<LORVARELAds> ads) : base(ScreensEnum.PonyCustomize, null) {
        this.backing = backing;
        this.ads = ads;
        skin = new PonySkin(backing.colors);
        foreach (var item in backing.items) foreach (var color in backing.colors) {
          var button = UnityEngine.Object.Instantiate(backing.itemTemplate, backing.itemsParent);
          buttons.Add(button, new ItemWithColor(item, color));
          // The lookup right after Add reads back the pair just stored; the serialized data
          // doubles as the clone's name and its label.
          button.name = new PonyItemData(buttons[button]).serialize();
          ScreenViews.setLabel(button, button.name);
          // A C# foreach variable is new on each pass, so each closure clicks its own clone.
          button.GetComponent<UIClickForwarder>().onClick.subscribe(_ => click(button));
        }
        for (var i = 0; i < backing.tabs.Length; i++) {
          // Copied to a local so each handler keeps its own category; more tabs than categories
          // would throw here.
          var category = PonySkin.allItemCategories[i];
          backing.tabs[i].GetComponent<UIClickForwarder>().onClick.subscribe(_ => showTab(category));
        }
      }

      public override GameObject gameObject => backing.gameObject;

      public override void onBecomeActive() {
        base.onBecomeActive();
        // Reading prefs before apply makes the pony show the saved skin; showTab then refreshes
        // the marks on every button.
        skin.readPrefs();
        skin.apply(backing.pony);
        showTab(tab);
      }

      void showTab(string category) {
        tab = category;
        for (var i = 0; i < backing.tabs.Length; i++) backing.tabs[i].setActive(PonySkin.allItemCategories[i] == category);
        foreach (var b in buttons) {
          var shown = PonySkin.getItemCategory(b.Value.item.name) == category;
          b.Key.gameObject.SetActive(shown);
          // Only the shown clones get their pair assigned; hidden ones keep whatever they had
          // before.
          if (shown) b.Key.item = b.Value;
        }
        // Refreshes every clone, hidden ones included, so marks are already right when another tab
        // is shown.
        refreshButtons();
      }

      void refreshButtons() {
        foreach (var b in buttons) {
          var data = new PonyItemData(b.Value);
          b.Key.setEquipped(skin.containsItem(data.name, data.colorId));
          b.Key.setLockType(lockType(b.Value));
        }
      }

      /// <summary>
      /// A stored unlock takes precedence over the item's configured lock type; otherwise that
      /// configured type is used.
      /// </summary>
      PonyItemButton.LockType lockType(ItemWithColor item) =>
        unlockables.isUnlocked(new PonyItemData(item)) ? PonyItemButton.LockType.UNLOCKED : item.item.lockType;

      void click(PonyItemButton button) {
        var item = buttons[button];
        var data = new PonyItemData(item);
        // Only the unlocked and free cases act on a click.
        switch (lockType(item)) {
          case PonyItemButton.LockType.UNLOCKED:
            equip(button, data);
            break;
          // A free item is unlocked by watching a rewarded video.
          case PonyItemButton.LockType.GET_FREE:
            // Both loops run over optional values, so nothing happens while the ads are not ready
            // or no video is shown.
            foreach (var a in ads.value) foreach (var result in a.showIncentivized(backing.name)) {
              result.videoWatched.onComplete(watched => {
                // Unlocking and equipping happen only after a fully watched video; a skipped one
                // leaves the item locked.
                if (!watched) return;
                unlockables.unlock(data);
                equip(button, data);
              });
            }
            break;
        }
      }

      /// <summary>
      /// An item of a category that must hold exactly one replaces the one worn; one of a category
      /// that holds one or none replaces it, or is taken off when worn; others are put on or taken off.
      /// </summary>
      void equip(PonyItemButton button, PonyItemData data) {
        var category = PonySkin.getItemCategory(data.name);
        var exactlyOne = PonySkin.mustContainExactlyOne.Contains(category);
        // For a category in neither set, clicking a worn item takes it off and a second click puts
        // it back on.
        if (!exactlyOne && skin.containsItem(data.name, data.colorId)) skin.removeItem(data.name);
        else {
          // Clearing every item under the category prefix first lets the new item replace the old
          // one, whatever colour the old one had.
          if (exactlyOne || PonySkin.canContainOneOrZero.Contains(category)) skin.removeWithPrefix(category);
          skin.setItem(data.name, data.colorId);
        }
        // The marks are refreshed first, then the prefs are saved, and only then is the skin
        // reapplied to the pony.
        refreshButtons();
        button.sparkle();
        skin.savePrefs();
        skin.apply(backing.pony);
      }
    }
  }
}
