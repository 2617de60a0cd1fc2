/*
 * A value pair of item name and color index, written as name:colorId for storage. It is compared
 * by both fields, so it works as a set or dictionary key.
 */
using System;
using static Assets.Code.Screens.PonyCustomizeScreen;
using com.beltelor.LORVARELLib.Data;

namespace Assets.Code.Pony
{
  public struct PonyItemData
  {
    public string name;
    public int colorId;

    public PonyItemData(string name, int colorId)
    {
      this.name = name;
      this.colorId = colorId;
    }

    public PonyItemData(string serialized)
    {
      // Parses akis_1:1 into name akis_1 and colorId 1. Input without ':' or with a non-numeric
      // color throws, which PonySkin and PonyUnlockables catch. A name containing ':' would not
      // round-trip through serialize.
      var parts = serialized.Split(':');
      name = parts[0];
      colorId = int.Parse(parts[1]);
    }

    public PonyItemData(ItemWithColor item)
    {
      name = item.item.name;
      colorId = item.colorData.index;
    }

    public string serialize()
    {
      return name + ":" + colorId;
    }

    public bool Equals(PonyItemData other)
    {
      return string.Equals(name, other.name) && colorId == other.colorId;
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      return obj is PonyItemData && Equals((PonyItemData) obj);
    }

    public override int GetHashCode()
    {
      unchecked {
        return ((name != null ? name.GetHashCode() : 0) * 397) ^ colorId;
      }
    }
  }
}
