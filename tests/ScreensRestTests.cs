/*
 * Tests the pony customisation on a reset engine host. PonySkin is saved to and read from the
 * pony-skin pref as name:colour items, and falls back to a default skin holding akis_1 in colour
 * 1. It also paints slots of a Spine skeleton from its colour tabs. PonyUnlockables keeps unlocks
 * under its key, and PonyTrailSizer sets trail width from the object's movement. The last test
 * runs the whole first scene twice with prefs kept.
 */
using System.Collections.Generic;
using System.Threading;
using Assets.Code.Pony;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Assets.Code.Screens.PonyCustomizeScreen;

public class ScreensRestTests {
  [Fact]
  public void ponySkinSavedIsLoadedAgain() {
    EngineHost.reset();
    var skin = new PonySkin(new List<ColorTabData>());
    skin.readPrefs();
    // The eye category's default item is removed before akis_2 in colour 3 is set.
    skin.removeWithPrefix(PonySkin.CATEGORY_EYE);
    skin.setItem("akis_2", 3);
    skin.savePrefs();
    Assert.Contains("akis_2:3", PlayerPrefs.GetString("pony-skin", ""));
    var loaded = new PonySkin(new List<ColorTabData>());
    loaded.readPrefs();
    Assert.True(loaded.containsItem("akis_2", 3));
    // The default akis_1 does not come back on reload, so the removal was saved too.
    Assert.False(loaded.containsItem("akis_1", 1));
  }

  [Fact]
  public void ponySkinOfUnreadablePrefsIsTheDefault() {
    EngineHost.reset();
    // A value without the name:colour form cannot be read, so readPrefs falls back to the default
    // skin.
    PlayerPrefs.SetString("pony-skin", "akis_2");
    var skin = new PonySkin(new List<ColorTabData>());
    skin.readPrefs();
    Assert.True(skin.containsItem("akis_1", 1));
  }

  // The body takes the body colour, lightened.
  [Fact]
  public void ponySkinPaintsTheSpinePony() {
    EngineHost.reset();
    var data = new SkeletonData();
    data.Slots.Add(new SlotData("kunas"));
    var anim = new GameObject("Pony", typeof(MeshFilter), typeof(MeshRenderer)).AddComponent<SkeletonAnimation>();
    anim.skeleton = new Skeleton(data);
    var skin = new PonySkin(new List<ColorTabData> {
      new ColorTabData { colorDark = Color.blue, colorLight = Color.blue }
    });
    skin.readPrefs();
    skin.apply(anim);
    var body = anim.Skeleton.FindSlot("kunas");
    // Red is compared within 0.001 because of float rounding; blue must be exactly 1.
    Assert.Equal((0.2f, 1f), (body.R, body.B), (a, b) => Mathf.Abs(a.Item1 - b.Item1) < 1e-3 && a.Item2 == b.Item2);
  }

  [Fact]
  public void ponyUnlocksAreKept() {
    EngineHost.reset();
    // A new instance with the same key reads the unlock back; colour is part of the item, so
    // colour 2 of the same item stays locked.
    new PonyUnlockables("unlocks").unlock(new PonyItemData("akis_2", 1));
    var again = new PonyUnlockables("unlocks");
    Assert.True(again.isUnlocked(new PonyItemData("akis_2", 1)));
    Assert.False(again.isUnlocked(new PonyItemData("akis_2", 2)));
  }

  [Fact]
  public void ponyTrailWidensWithSpeed() {
    EngineHost.reset();
    var go = new GameObject("Pony");
    // Inactive while its fields are filled, so the component only starts working once they are
    // set.
    go.SetActive(false);
    var sizer = go.AddComponent<PonyTrailSizer>();
    sizer.trail = go.AddComponent<TrailRenderer>();
    sizer.trailWidthRange = new AdvancedInspector.RangeFloat(0.1f, 1);
    sizer.maxMoveSpeed = 10;
    sizer.changeSpeed = 60;
    go.SetActive(true);
    EngineHost.frame();
    // A step of 10/60 in one frame is taken as the sizer's maximum speed of 10, so the width
    // reaches the top of the range, 1.
    go.transform.position += new Vector3(10 / 60f, 0, 0);
    EngineHost.frame();
    Assert.Equal(1, sizer.trail.startWidth, 3);
    // Disabling puts the width back at the bottom of the range, 0.1.
    go.SetActive(false);
    Assert.Equal(0.1f, sizer.trail.startWidth, 3);
  }

  // The eye tab's akis_2 in colour 3 is worn and saved, and a restart (the scene built again, the
  // prefs kept) wears it again; Play goes to world select.
  [Fact]
  public void ponyScreenEquipsAnItemThatARestartKeeps() {
    // Rebuilds the first scene with prefs kept and points configs at a free port with nothing
    // listening, so the scene has to start without a server. It waits up to 600 frames for the
    // start screen, taps Play and returns the pony screen's skeleton.
    Skeleton start() {
      EngineHost.reset(keepPlayerPrefs: true);
      FirstScene.pointConfigsAt($"http://127.0.0.1:{RemoteConfigTests.freePort()}/");
      FirstScene.build(pony: true);
      for (var i = 0; i < 600 && !UIHost.find("StartScreen"); i++) { EngineHost.frame(); Thread.Sleep(5); }
      UIHost.tap(UIHost.find("Canvas/StartScreen/Play"));
      return UIHost.find("Canvas/PonyCustomizeScreen(Clone)/Pony").GetComponent<SkeletonAnimation>().Skeleton;
    }
    // A full reset first, so the first start finds empty prefs.
    EngineHost.reset();
    Assert.NotNull(start().FindSlot("akis_1").Attachment);
    Assert.True(UIHost.tap(UIHost.find("akis")));
    Assert.True(UIHost.tap(UIHost.find("akis_2:3")));
    Assert.Contains("akis_2:3", PlayerPrefs.GetString("pony-skin"));
    PonyItemButton button(string name) => UIHost.find(name).GetComponent<PonyItemButton>();
    // Only the new item shows as equipped, and its sparkles are playing.
    Assert.True(button("akis_2:3").equippedImage.activeSelf && !button("akis_1:1").equippedImage.activeSelf);
    Assert.True(button("akis_2:3").sparkles.isPlaying);
    var pony = start();
    // After the restart the default eye's slot is empty, and akis_2's slot is painted with red 0
    // and blue 1.
    Assert.Null(pony.FindSlot("akis_1").Attachment);
    Assert.Equal((0f, 1f), (pony.FindSlot("akis_2").R, pony.FindSlot("akis_2").B));
    Assert.True(UIHost.tap(UIHost.find("Play")));
    Assert.True(UIHost.find("WorldSelectScreen"));
  }


}
