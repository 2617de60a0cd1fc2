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
      // The background chain plays on, muted while music is off.
      var chain = FirstScene.loader.chainBackgroundPlayer.GetComponents<AudioSource>();
      UIHost.tap(UIHost.find("Music"));
      Assert.False(audio.isPlaying);
      Assert.All(chain, s => Assert.True(s.mute));
      UIHost.tap(UIHost.find("Music"));
      Assert.True(audio.isPlaying);
      Assert.Contains(chain, s => s.isPlaying && !s.mute);
    }
    finally {
      Application.logMessageReceived -= onLog;
      server.stop();
    }
  }
}
