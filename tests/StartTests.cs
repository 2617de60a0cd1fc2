/*
 * Boots the whole first scene against a local config server and drives it through the UI host. The
 * tests check the init stages, the start screen's look and music, the debug console, the
 * more-games list, finishing all levels and the analytics whitelists. Progress is read from log
 * messages caught by a temporary logMessageReceived handler. Each test removes that handler and
 * stops the server or restores the config cache in finally, so later tests are unaffected. Waits
 * alternate a frame with a 5 ms real sleep, for up to 600 rounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using Assets.Code;
using Assets.Code.Init;
using com.beltelor.LORVARELLib.caching;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.ObroVia.Configuration;
using Firebase;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class StartTests {
  [Fact]
  public void bootsThroughEveryStageToTheStartScreenWithTheFirstWorldsLook() {
    EngineHost.reset();
    var server = new ConfigService.ConfigServer();
    FirstScene.pointConfigsAt(server.start(RemoteConfigTests.freePort()));
    var stages = new List<string>();
    var backgroundEvents = new List<string>();
    var noCampaign = false;
    Application.LogCallback onLog = (msg, _, __) => {
      var i = msg.IndexOf("Stage ", StringComparison.Ordinal);
      // Adding 6 skips the "Stage " prefix, so only the stage name is kept.
      if (i >= 0) stages.Add(msg.Substring(i + 6));
      // Keeps the text after the first ": ", the event name such as "play".
      if (msg.Contains("World2 background: ")) backgroundEvents.Add(msg.Substring(msg.IndexOf(": ", StringComparison.Ordinal) + 2));
      noCampaign |= msg == "[GreedyGame stand-in] init: no campaign";
    };
    Application.logMessageReceived += onLog;
    try {
      FirstScene.build();
      // Stops as soon as the GC stage is logged, or after 600 rounds, in which case the stage-list
      // assertion fails.
      for (var i = 0; i < 600 && !stages.Contains(nameof(InitStageName.GC)); i++) {
        EngineHost.frame();
        Thread.Sleep(5);
      }
      // Enum.GetNames returns the names in value order, so every stage must be logged exactly once
      // and in that order.
      Assert.Equal(Enum.GetNames(typeof(InitStageName)), stages);
      Assert.NotNull(UIHost.find("StartScreen"));
      // GreedyGame, named by the scene, has no campaign: the scene's billboard keeps its own picture.
      Assert.True(noCampaign);
      Assert.Single(UnityEngine.Object.FindObjectsOfType<Assets.Code.Ads.GreedyGame.GreedyGameBillboard>());
      var world = FirstScene.loader.gameData.worlds[0];
      // The start screen must use the first world's own sprite and music objects, as Assert.Same
      // checks reference identity.
      Assert.Same(world.backgroundEither.value.leftValue.get, FirstScene.loader.background.sprite);
      var audio = FirstScene.loader.backgroundAudio;
      Assert.Same(world.backgroundMusic.value.get, audio.clip);
      Assert.True(audio.isPlaying);
      // The background chain plays on, muted while music is off.
      var chain = FirstScene.loader.chainBackgroundPlayer.GetComponents<AudioSource>();
      // Tapping Music turns it off; the second tap turns it back on.
      UIHost.tap(UIHost.find("Music"));
      Assert.False(audio.isPlaying);
      Assert.All(chain, s => Assert.True(s.mute));
      UIHost.tap(UIHost.find("Music"));
      Assert.True(audio.isPlaying);
      Assert.Contains(chain, s => s.isPlaying && !s.mute);
      // World 2's background prefab: its events follow the play screen, across a level load.
      DConsole.instance.show();
      // Last picks the most recently registered command with that name.
      DConsole.instance.commands.Last(c => c.name == "Unlock all worlds").run();
      DConsole.instance.hide();
      foreach (var name in new[] { "Play", "World2", "LevelButtonTemplate(Clone)", "Car1", "Pause", "Home" }) {
        Assert.True(UIHost.tap(UIHost.find(name)), name);
        EngineHost.frames(5);
      }
      // The world 2 background logs "play" on entering the play screen and "out of play"
      // otherwise, both before and after the level.
      Assert.Equal(new[] { "out of play", "play", "out of play" }, backgroundEvents);
    }
    finally {
      Application.logMessageReceived -= onLog;
      server.stop();
    }
  }

  [Fact]
  public void moreGamesListsTheServedGamesAndWinningTheLastLevelOfTheLastWorldFinishesAllLevels() {
    EngineHost.reset();
    // These two prefs are set before boot; with them, the level reached after NextPage in world 2
    // is the one whose win finishes all levels.
    PlayerPrefs.SetString("world-permanent|WORLD2", "1");
    PlayerPrefs.SetString("world-levels|WORLD2", "2");
    var server = new ConfigService.ConfigServer();
    FirstScene.pointConfigsAt(server.start(RemoteConfigTests.freePort()));
    try {
      FirstScene.build();
      for (var i = 0; i < 600 && !UIHost.find("MoreGames"); i++) {
        EngineHost.frame();
        Thread.Sleep(5);
      }
      Assert.True(UIHost.tap(UIHost.find("MoreGames")));
      var games = UIHost.find("Games").GetComponent<UnityEngine.UI.Text>();
      // The list fills in after the screen opens, so wait until its text is non-empty.
      for (var i = 0; i < 600 && games.text == ""; i++) {
        EngineHost.frame();
        Thread.Sleep(5);
      }
      Assert.Equal("Tractor Farm\nFire Truck Rescue\nPolice Car Chase", games.text);
      Assert.True(UIHost.tap(UIHost.find("Home")));
      Assert.NotNull(UIHost.find("StartScreen"));

      foreach (var name in new[] { "Play", "World2", "NextPage", "LevelButtonTemplate(Clone)", "Car1" })
        Assert.True(UIHost.tap(UIHost.find(name)), name);
      EngineHost.frame();
      // Moving the car to x = 200 wins the level on the next frame.
      Assets.Code.Screens.PlayScreen.carInstance.get.body.position = new Vector2(200, 0);
      EngineHost.frame();
      Assert.NotNull(UIHost.find("FinishedAllLevelsScreen(Clone)"));
    }
    finally {
      server.stop();
    }
  }

  [Fact]
  public void anObroViaConfigsWhitelistsFilterWhatGAAndFirebaseGet() {
    EngineHost.reset();
    FirebaseAnalyticsStandIn.logged.Clear();
    // The server is down; the cached ObroVia config whitelists screen views for GA only.
    var cache = new FileCachedBlob("config-obrovia");
    // The cached config, if any, is kept here and put back in finally.
    var kept = cache.read().flatMap(t => t.toOption);
    // Drops the file's opening brace so the whitelist can be prepended, giving one JSON object
    // with the whitelist first and the served fields after it.
    var served = File.ReadAllText(Path.Combine(RemoteConfigTests.serverFolder(), "obrovia.json")).TrimStart().Substring(1);
    var url = new Uri("http://127.0.0.1/obrovia.json");
    // The URL is only recorded with the cached entry; nothing is fetched from it.
    ConfigJsonWithURLCacheOps.instance.store(cache, new ConfigJsonWithURL(
      "{ \"analytics-event-whitelist\": { \"ga\": [\"screen_view\"] }," + served, new ConfigFetcher.Urls(url, url)
    ), Log.defaultLogger);
    var ga = new List<string>();
    Application.LogCallback onLog = (msg, _, __) => { if (msg.StartsWith("GA hit")) ga.Add(msg); };
    Application.logMessageReceived += onLog;
    try {
      // A freshly free port has no server behind it, so the fetch fails and the cached config is
      // used.
      FirstScene.pointConfigsAt($"http://127.0.0.1:{RemoteConfigTests.freePort()}/");
      FirstScene.build();
      for (var i = 0; i < 600 && !UIHost.find("StartScreen"); i++) { EngineHost.frame(); Thread.Sleep(5); }
      // Only the start screen view reaches GA, while Firebase, which the whitelist does not name,
      // still receives loader timing and screen views.
      Assert.Equal(new[] { "GA hit: GAAppView[Start]" }, ga);
      Assert.Contains(FirebaseAnalyticsStandIn.logged, e => e.name == "loader_timing");
      Assert.Contains(FirebaseAnalyticsStandIn.logged, e => e.name == "screen_view");
    }
    finally {
      Application.logMessageReceived -= onLog;
      if (kept.isSome) cache.store(kept.get); else cache.clear();
    }
  }
}
