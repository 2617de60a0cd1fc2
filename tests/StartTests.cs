using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Assets.Code;
using Assets.Code.Init;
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
      if (i >= 0) stages.Add(msg.Substring(i + 6));
      if (msg.Contains("World2 background: ")) backgroundEvents.Add(msg.Substring(msg.IndexOf(": ", StringComparison.Ordinal) + 2));
      noCampaign |= msg == "[GreedyGame stand-in] init: no campaign";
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
      // GreedyGame, named by the scene, has no campaign: the scene's billboard keeps its own picture.
      Assert.True(noCampaign);
      Assert.Single(UnityEngine.Object.FindObjectsOfType<Assets.Code.Ads.GreedyGame.GreedyGameBillboard>());
      var world = FirstScene.loader.gameData.worlds[0];
      Assert.Same(world.backgroundEither.value.leftValue.get, FirstScene.loader.background.sprite);
      var audio = FirstScene.loader.backgroundAudio;
      Assert.Same(world.backgroundMusic.value.get, audio.clip);
      Assert.True(audio.isPlaying);
      UIHost.tap(UIHost.find("Music"));
      Assert.False(audio.isPlaying);
      UIHost.tap(UIHost.find("Music"));
      Assert.True(audio.isPlaying);
      // World 2's background prefab: its events follow the play screen, across a level load.
      DConsole.instance.show();
      DConsole.instance.commands.Last(c => c.name == "Unlock all worlds").run();
      DConsole.instance.hide();
      foreach (var name in new[] { "Play", "World2", "LevelButtonTemplate(Clone)", "Car1", "Pause", "Home" }) {
        Assert.True(UIHost.tap(UIHost.find(name)), name);
        EngineHost.frames(5);
      }
      Assert.Equal(new[] { "out of play", "play", "out of play" }, backgroundEvents);
    }
    finally {
      Application.logMessageReceived -= onLog;
      server.stop();
    }
  }
}
