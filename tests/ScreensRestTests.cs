using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Pony;
using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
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
    skin.removeWithPrefix(PonySkin.CATEGORY_EYE);
    skin.setItem("akis_2", 3);
    skin.savePrefs();
    Assert.Contains("akis_2:3", PlayerPrefs.GetString("pony-skin", ""));
    var loaded = new PonySkin(new List<ColorTabData>());
    loaded.readPrefs();
    Assert.True(loaded.containsItem("akis_2", 3));
    Assert.False(loaded.containsItem("akis_1", 1));
  }

  [Fact]
  public void ponySkinOfUnreadablePrefsIsTheDefault() {
    EngineHost.reset();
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
    Assert.Equal((0.2f, 1f), (body.R, body.B), (a, b) => Mathf.Abs(a.Item1 - b.Item1) < 1e-3 && a.Item2 == b.Item2);
  }

  [Fact]
  public void ponyUnlocksAreKept() {
    EngineHost.reset();
    new PonyUnlockables("unlocks").unlock(new PonyItemData("akis_2", 1));
    var again = new PonyUnlockables("unlocks");
    Assert.True(again.isUnlocked(new PonyItemData("akis_2", 1)));
    Assert.False(again.isUnlocked(new PonyItemData("akis_2", 2)));
  }

  [Fact]
  public void ponyTrailWidensWithSpeed() {
    EngineHost.reset();
    var go = new GameObject("Pony");
    go.SetActive(false);
    var sizer = go.AddComponent<PonyTrailSizer>();
    sizer.trail = go.AddComponent<TrailRenderer>();
    sizer.trailWidthRange = new AdvancedInspector.RangeFloat(0.1f, 1);
    sizer.maxMoveSpeed = 10;
    sizer.changeSpeed = 60;
    go.SetActive(true);
    EngineHost.frame();
    go.transform.position += new Vector3(10 / 60f, 0, 0);
    EngineHost.frame();
    Assert.Equal(1, sizer.trail.startWidth, 3);
    go.SetActive(false);
    Assert.Equal(0.1f, sizer.trail.startWidth, 3);
  }

  [Fact]
  public void ponyScreenPlayGoesToWorldSelect() {
    EngineHost.reset();
    var canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
    var binding = new GameObject("World").AddComponent<WorldBinding>();
    binding.iapData = new IAP {androidSku = "world"};
    var world = new WorldModel(new StubPurchases(), binding, ImmutableArray<CarsSkinModel>.Empty, ImmutableArray<CarsSkinModel>.Empty, new RecordingAnalytics());
    var pony = new PonyCustomizeScreen.Init(PonyCustomizeScreen.create(canvas));
    var part = new ScreensInitPartPony(new ScreensInitPartArgs(
      new GameObject("Data").AddComponent<DataForGameType>(), ImmutableArray.Create(world), RxRef.a(world),
      F.none<GameCoinsModel>(), F.none<AdvancedGameModel>(), null, new RecordingAnalytics(), Future.unfulfilled<LORVARELAds>(),
      null, GameFlavor.FKRs, canvas
    ), pony);
    part.sc.changeScreen(pony);
    Assert.True(UIHost.tap(UIHost.find("Play")));
    Assert.Same(part.screens.worldSelect, part.sc.active.value);
  }
}
