using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Assets.Code;
using Assets.Code.Init;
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
    Application.LogCallback onLog = (msg, _, __) => {
      var i = msg.IndexOf("Stage ", StringComparison.Ordinal);
      if (i >= 0) stages.Add(msg.Substring(i + 6));
    };
    Application.logMessageReceived += onLog;
    try {
      FirstScene.build();
      for (var i = 0; i < 600 && !stages.Contains(nameof(InitStageName.GC)); i++) {
        EngineHost.frame();
        Thread.Sleep(5);
      }
      Assert.Equal(Enum.GetNames(typeof(InitStageName)), stages);
      Assert.NotNull(UIHost.find("StartScreen"));
      var world = FirstScene.loader.gameData.worlds[0];
      Assert.Same(world.backgroundEither.value.leftValue.get, FirstScene.loader.background.sprite);
      var audio = FirstScene.loader.backgroundAudio;
      Assert.Same(world.backgroundMusic.value.get, audio.clip);
      Assert.True(audio.isPlaying);
      UIHost.tap(UIHost.find("Music"));
      Assert.False(audio.isPlaying);
      UIHost.tap(UIHost.find("Music"));
      Assert.True(audio.isPlaying);
    }
    finally {
      Application.logMessageReceived -= onLog;
      server.stop();
    }
  }

  [Fact]
  public void moreGamesListsTheServedGamesAndWinningTheLastLevelOfTheLastWorldFinishesAllLevels() {
    EngineHost.reset();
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
      Assets.Code.Screens.PlayScreen.carInstance.get.body.position = new Vector2(200, 0);
      EngineHost.frame();
      Assert.NotNull(UIHost.find("FinishedAllLevelsScreen(Clone)"));
    }
    finally {
      server.stop();
    }
  }
}
