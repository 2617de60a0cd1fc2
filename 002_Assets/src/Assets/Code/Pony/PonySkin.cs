/*
 * Holds the pony's chosen items as a map from item name to PonyItemData, and saves and loads that
 * map in player prefs as '|'-separated entries. apply rebuilds a Spine skeleton and sorts its
 * slots by the text before the first '_' in each slot name. It shows and colors item slots that
 * match an active item, hides the rest, and tints body slots with the colors of the NAME_BODY
 * item. Color indexes point into the colorList given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Assets.Code.Screens.PonyCustomizeScreen;
using Assets.Code.Spine;
using com.beltelor.LORVARELLib.Extensions;
using Spine;
using Spine.Unity;
using UnityEngine;
using Color = UnityEngine.Color;
using Logger = com.beltelor.LORVARELLib.Logger.Log;
using Slot = Spine.Slot;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;

namespace Assets.Code.Pony
{
  public class PonySkin
  {
    public static string[] allItemCategories = {"accessory", "akis", "plaukai", "uodega", "galva", "sparnas", "lipdukas"};
    public static string[] mustContainExactlyOne = {"akis", "plaukai", "uodega", "galva"};
    public static string[] canContainOneOrZero = {"lipdukas"};
    public static string[] lighterColor = {"sparnas"};

    private const string PREFS_NAME = "pony-skin";
    private const string DEFAULT_CONFIG =
      "akis_1:1" +
      "|plaukai_1:1" +
      "|uodega_1:1" +
      "|galva_1:1" +
      "|kunas:0";


    public const string CATEGORY_ACCESSORY = "accessory";
    public const string CATEGORY_EYE = "akis";
    public const string CATEGORY_HAIR = "plaukai";
    public const string CATEGORY_TAIL = "uodega";
    public const string CATEGORY_WING = "sparnas";
    public const string CATEGORY_HEAD = "galva";
    public const string CATEGORY_STICKER = "lipdukas";

    public const string NAME_BODY = "kunas";

    /// <summary>
    /// Keyed by full item name, so each item appears at most once, with a single color.
    /// </summary>
    public Dictionary<string, PonyItemData> activeItems = new Dictionary<string, PonyItemData>();

    private readonly List<ColorTabData> colorList;

    public PonySkin(List<ColorTabData> colorList)
    {
      this.colorList = colorList;
    }

    public void savePrefs()
    {
      var data = String.Join("|", activeItems.Values.Select(it => it.serialize()).ToArray());
      PlayerPrefs.SetString(PREFS_NAME, data);
      PlayerPrefs.Save();
    }

    public void readPrefs()
    {
      var data = PlayerPrefs.GetString(PREFS_NAME, DEFAULT_CONFIG);
      try
      {
        // Any parse error falls back to the default set, including an empty string or a name
        // repeated in the data (ToDictionary throws on duplicate keys). The fallback is not
        // written back until savePrefs.
        activeItems = parseData(data);
      }
      catch (Exception)
      {
        activeItems = parseData(DEFAULT_CONFIG);
      }
    }

    private Dictionary<string, PonyItemData> parseData(string data)
    {
      return data.Split('|').Select(item => new PonyItemData(item)).ToDictionary(item => item.name);
    }

    public void setItem(string name, int color)
    {
      // Removing first lets Add replace an existing entry instead of throwing on a duplicate key.
      removeItem(name);
      activeItems.Add(name, new PonyItemData(name, color));
    }

    public void removeItem(string name)
    {
      if (activeItems.ContainsKey(name))
      {
        activeItems.Remove(name);
      }
    }

    public bool containsItem(string name, int color)
    {
      if (activeItems.ContainsKey(name))
      {
        return activeItems[name].colorId == color;
      }
      return false;
    }

    public static string getItemCategory(string name)
    {
      foreach (var category in allItemCategories)
      {
        // The first prefix match in allItemCategories order wins; a name that matches none gives
        // "none".
        if (name.StartsWithFast(category)) return category;
      }
      return "none";
    }

    public void removeWithPrefix(string prefix)
    {
      // Keys are copied to an array first, because removing from the dictionary while enumerating
      // Keys would throw.
      var keys = activeItems.Keys.Where(k => k.StartsWithFast(prefix)).ToArray();
      foreach (var key in keys) { removeItem(key); }
    }

    public void apply(SkeletonAnimation ponyAnimation)
    {
      ponyAnimation.gameObject.EnsureComponent<PonySkinHelper>().setAnimation(ponyAnimation);

      // A fresh skeleton from the same data drops attachments and colors left by an earlier apply,
      // so slots hidden before can show again.
      resetSlots(ponyAnimation);
      var slots = ponyAnimation.Skeleton.Slots;
      var bodySlots = new List<Slot>();
      var itemSlots = new List<Slot>();
      
      foreach (var slot in slots)
      {
        var category = slotCategory(slot);

        if (allItemCategories.Contains(category))
        {
          itemSlots.Add(slot);
        }
        else
        {
          bodySlots.Add(slot);
        }
        // Head slots go to both lists. fixSlots decides whether they stay visible, and
        // fixBodySlots gives them the body tint, because fixSlots skips coloring heads.
        if (isHead(slot.Data.Name))
        {
          bodySlots.Add(slot);
        }
      }

      // Removing before adding keeps repeated apply calls from stacking the handler.
      ponyAnimation.UpdateComplete -= skeletonUpdate;
      ponyAnimation.UpdateComplete += skeletonUpdate;

      fixSlots(itemSlots);
      fixBodySlots(bodySlots);
    }

    private static string slotCategory(Slot slot) { return slot.data.Name.Split('_')[0]; }

    private static void resetSlots(SkeletonAnimation ponyAnimation)
    {
      ponyAnimation.skeleton = new Skeleton(ponyAnimation.skeleton.data);
    }

    private readonly List<Slot> inactiveEyes = new List<Slot>();

    private void skeletonUpdate(ISkeletonAnimation renderer)
    {
      // Runs after each skeleton update and clears the attachment of each eye slot that had no
      // active item, so an attachment set during the update does not stay.
      for (var i = 0; i < inactiveEyes.Count; i++)
      {
        inactiveEyes[i].Attachment = null;
      }
    } 

    private static bool isEye(string name) => name.StartsWithFast(CATEGORY_EYE);
    private static bool isHead(string name) => name.StartsWithFast(CATEGORY_HEAD);
    private static bool isWing(string name) => name.StartsWithFast(CATEGORY_WING);

    private void fixSlots(List<Slot> slots)
    {
      for (var i = 0; i < slots.Count; i++) {
        var slot = slots[i];
        var found = false;
        foreach (var data in activeItems.Values) {
          // Slots match items by exact name; a slot with no matching item loses its attachment
          // below.
          if (data.name == slot.data.Name) {
            found = true;
            if (!isHead(data.name)) {
              try {
                var colorData = itemColor(data);
                var colorDark = colorData.colorDark;
                var colorLight = colorData.colorLight;
                if (lighterColor.Contains(slotCategory(slot))) {
                  colorDark = lightenColor(colorDark);
                  colorLight = lightenColor(colorLight);
                }
                slot.Set2Colors(colorDark, colorLight);
                slot.attachment.attachmentUpdateMaterial(colorData.material);
              } catch (Exception) {
                slot.Set2Colors(Color.white, Color.white);
              }
            }
            break;
          }
        }
        if (!found) {
          slot.Attachment = null;
          if (isEye(slot.data.Name)) inactiveEyes.Add(slot);
        }
      }
    }

    private ColorTabData itemColor(PonyItemData data)
    {
      return colorList[data.colorId];
    }

    private void fixBodySlots(List<Slot> slots)
    {
      var white = Color.white;
      var gray = new Color(0.5f, 0.5f, 0.5f);
      // If the active items include NAME_BODY, its lightened colors replace the white and gray
      // defaults on every body slot; gray goes in as the dark color and white as the light one.
      foreach (var kunas in activeItems.get(NAME_BODY)) {
        white = lightenColor(itemColor(kunas).colorLight);
        gray = lightenColor(itemColor(kunas).colorDark);
      }
      for (var i = 0; i < slots.Count; i++)
      {
        Slot slot = slots[i];
        slot.Set2Colors(gray, white);
      }
    }

    public  Color lightenColor(Color color)
    {
      return color.RGBToHSV().mult(1, 0.8f).HSVToRGB();
    }

    public void resetToDefault()
    {
      // Only replaces the in-memory set; call savePrefs to keep it and apply to show it.
      activeItems = parseData(DEFAULT_CONFIG);
    }
  }
}
