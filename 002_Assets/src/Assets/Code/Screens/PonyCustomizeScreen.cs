using System;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>The pony customise screen; "play" goes on to world select.</summary>
  public class PonyCustomizeScreen : ScreenBehaviour {
    [Serializable]
    public class Item {
      public string name, atlasRegion;
      public float iconScale = 1;
    }

    [Serializable]
    public class ColorTabData {
      public Color colorDark, colorLight;
      public Material material;
      public int index;
    }

    public class ItemWithColor {
      public readonly Item item;
      public readonly ColorTabData colorData;

      public ItemWithColor(Item item, ColorTabData colorData) {
        this.item = item;
        this.colorData = colorData;
      }
    }

    [SerializeField] UIClickForwarder _play;

    /// <summary>The plain view: a title and "Play".</summary>
    public static PonyCustomizeScreen create(Transform parent) {
      var go = ScreenViews.panel("PonyCustomizeScreen", parent);
      go.SetActive(false);
      var s = go.AddComponent<PonyCustomizeScreen>();
      ScreenViews.text(go.transform, "Title", "Your pony");
      s._play = ScreenViews.button(go.transform, "Play", "Play");
      return s;
    }

    public class Init : DefaultScreen, IUsableScreen {
      readonly PonyCustomizeScreen backing;
      public UIClickForwarder play => backing._play;

      public Init(PonyCustomizeScreen backing) : base(ScreensEnum.PonyCustomize, null) {
        this.backing = backing;
      }

      public override GameObject gameObject => backing.gameObject;
    }
  }
}
