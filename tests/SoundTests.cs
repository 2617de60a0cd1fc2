/*
 * Exercises the game's audio through the engine host: pooled bindings from AudioPlayer, fading,
 * one-shot SoundInfo, continuous loops driven by distance, the background chain and the sounds a
 * level triggers. Each test starts from EngineHost.reset and advances time only through frame,
 * frames and fixedStep, so durations are counted in frames. Clips are built by clip. Results are
 * read through playing or by looking up AudioSource and ContinuousSoundHelper objects in the
 * scene.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using UnityEngine;
using Xunit;
using Audio = Assets.Code.Utils.Audio;

public class SoundTests {
  /// <summary>
  /// One channel at 1000 samples a second with seconds * 1000 samples, so the clip lasts exactly
  /// the given time; 0.5 gives 500 samples, half a second.
  /// </summary>
  static AudioClip clip(string name, float seconds) => AudioClip.Create(name, (int) (seconds * 1000), 1, 1000, false);

  /// <summary>
  /// Only audible sources count: a muted source that is still playing is left out, which is how the
  /// sounds-off checks see silence.
  /// </summary>
  static AudioSource[] playing() =>
    Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying && !s.mute).ToArray();

  [Fact]
  public void soundsOffSilencesAudioPlayerAndPooledBindingIsReused() {
    EngineHost.reset();
    var template = new GameObject("binding").AddComponent<AudioBinding>();
    template.audioSource = template.gameObject.AddComponent<AudioSource>();
    AudioPlayer.init(new AudioPlayer(template));
    var audio = new Audio { clip = clip("click", 0.5f), volume = 0.7f };

    // With sounds off, play creates no binding at all, so the only AudioBinding left in the scene
    // is the template itself.
    Settings.soundsEnabled.value = false;
    AudioPlayer.play(audio);
    Assert.Empty(Object.FindObjectsOfType<AudioBinding>().Where(b => b != template));

    Settings.soundsEnabled.value = true;
    AudioPlayer.play(audio);
    var first = playing().Single();
    Assert.Equal((audio.clip, 0.7f), (first.clip, first.volume));
    // At 60 frames a second, the rate the 60-based frame counts in these tests assume, 40 frames
    // outlast the 0.5 s clip, and the finished source then has its clip cleared.
    EngineHost.frames(40);
    Assert.Null(first.clip);
    // Playing again must take the released binding back from the pool, so the very same
    // AudioSource sounds.
    AudioPlayer.play(audio);
    Assert.Same(first, playing().Single());
  }

  [Fact]
  public void aFadedInPooledSoundReachesItsVolume() {
    EngineHost.reset();
    var binding = new GameObject("binding").AddComponent<AudioBinding>();
    binding.audioSource = binding.gameObject.AddComponent<AudioSource>();
    // A no-op release lets the binding play on its own, outside any AudioPlayer pool.
    binding.release = _ => {};
    binding.play(new AudioWithFade { clip = clip("wind", 5), volume = 0.8f, fadeInDuration = 1 }, 5);
    // 90 frames are 1.5 s, past the 1 s fade-in, so the volume must have settled at 0.8 to three
    // decimals.
    EngineHost.frames(90);
    Assert.Equal(0.8f, binding.audioSource.volume, 3);
  }

  [Fact]
  public void oneShotSoundIsMutedWhenSoundsOffAndGoneAfterItsClip() {
    EngineHost.reset();
    var info = ScriptableObject.CreateInstance<SoundInfo>();
    info.clip = clip("hit", 0.5f);
    Settings.soundsEnabled.value = false;
    info.play();
    Assert.Empty(playing());
    Settings.soundsEnabled.value = true;
    info.play(0.5f);
    Assert.Equal(0.5f, playing().Single().volume);
    // After 40 frames the 0.5 s clip is over and the one-shot's source is destroyed, leaving no
    // AudioSource in the scene.
    EngineHost.frames(40);
    Assert.Empty(Object.FindObjectsOfType<AudioSource>());
  }

  [Fact]
  public void continuousLoopVolumeFollowsDistanceToCamera() {
    EngineHost.reset();
    var cam = new GameObject("camera") { tag = "MainCamera" };
    cam.AddComponent<Camera>();
    cam.transform.position = new Vector3(0, 0, -10);
    var info = ScriptableObject.CreateInstance<ContinuousSoundInfo>();
    info.loop = clip("engine", 1);
    info.curve = new AnimationCurve(new Keyframe(0, 1, -1, -1), new Keyframe(1, 0, -1, -1));
    var source = new GameObject("fire");
    // With z dropped, the camera at (0, 0, -10) and the source at (25, 0, 5) are 25 apart: t =
    // 0.5, so the volume is 0.5.
    source.transform.position = new Vector3(25, 0, 5);
    // ContinuousSoundPlayer is found by name and initialised through reflection instead of being
    // referenced directly.
    var player = source.AddComponent(typeof(ContinuousSoundInfo).Assembly.GetType("Assets.Code.Sounds.ContinuousSoundPlayer"));
    player.GetType().GetMethod("init").Invoke(player, new object[] { info, false });

    EngineHost.sendMessage(source, "play");
    // The second play must not start another loop, as the single-helper check below confirms.
    EngineHost.sendMessage(source, "play");
    var loop = Object.FindObjectOfType<ContinuousSoundHelper>().GetComponent<AudioSource>();
    Assert.True(loop.loop);
    Assert.Equal(0.5f, loop.volume, 3);
    // Now 10 units apart: t = 0.2, so the volume is 0.8.
    cam.transform.position = new Vector3(15, 0, -10);
    EngineHost.frame();
    Assert.Equal(0.8f, loop.volume, 3);
    // Now 50 units apart: t = 1, so the volume is 0.
    cam.transform.position = new Vector3(-25, 0, -10);
    EngineHost.frame();
    Assert.Equal(0f, loop.volume);
    Assert.Single(Object.FindObjectsOfType<ContinuousSoundHelper>());

    // Stopping removes the helper together with its AudioSource within one frame.
    EngineHost.sendMessage(source, "stop");
    EngineHost.frame();
    Assert.Empty(Object.FindObjectsOfType<AudioSource>());
  }

  [Fact]
  public void backgroundChainPlaysItsClipsInTurn() {
    EngineHost.reset();
    var chain = ScriptableObject.CreateInstance<ChainBackgroundAudio>();
    // A lasts 3 s and B 2 s, so over the 11 s of 660 frames the order runs A 0-3, B 3-5, A 5-8, B
    // 8-10, A 10-11.
    chain.chain = new[] { clip("A", 3), clip("B", 2) };
    var player = new GameObject("music").AddComponent<ChainBackgroundPlayer>();
    player.init(chain);

    var heard = new List<string>();
    for (var i = 0; i < 60 * 11; i++) {
      EngineHost.frame();
      // Only sources whose playback time has moved past zero count, and exactly one must, so
      // consecutive clips never overlap.
      var now = player.GetComponents<AudioSource>().Where(s => s.isPlaying && s.time > 0).Select(s => s.clip.name).ToArray();
      Assert.Single(now);
      if (heard.LastOrDefault() != now[0]) heard.Add(now[0]);
    }
    Assert.Equal(new[] { "A", "B", "A", "B", "A" }, heard);
  }

  [Fact]
  public void aWonLevelPlaysItsLevelPartsFinishSound() {
    EngineHost.reset();
    var part = ScriptableObject.CreateInstance<WorldBindingLevelPart>();
    part.finishSound = ScriptableObject.CreateInstance<SoundInfo>();
    part.finishSound.clip = clip("finish", 1);
    // The callback puts the level part carrying the finish sound on the level before play begins.
    PlayTests.playFirstLevel(() => Object.FindObjectOfType<Level>().levelPart = part);
    // Moving the car to x = 60 wins the level on the next frame.
    Assets.Code.Screens.PlayScreen.carInstance.get.body.position = new Vector2(60, 0);
    EngineHost.frame();
    Assert.Contains(playing(), s => s.clip == part.finishSound.clip);
  }

  [Fact]
  public void aDriveLoopPlaysWhileTheCarIsDrivenOnItsSurfaceAndStopsWhenTheLevelEnds() {
    EngineHost.reset();
    var mud = Sprite.Create(null, default, default);
    var info = ScriptableObject.CreateInstance<ContinuousSoundInfo>();
    info.loop = clip("mud", 1);
    info.curve = new AnimationCurve(new Keyframe(0, 1, -1, -1), new Keyframe(1, 0, -1, -1));
    var part = ScriptableObject.CreateInstance<WorldBindingLevelPart>();
    part.driveSoundData.Add(new WorldBindingLevelPart.DriveSoundData { sprite = mud, sound = info });
    PlayTests.playFirstLevel(() => Object.FindObjectOfType<Level>().levelPart = part);
    var car = (BaseCarWithWheels) Assets.Code.Screens.PlayScreen.carInstance.get;
    var ground = new GameObject("ground").AddComponent<Rigidbody2D>();
    ground.gameObject.AddComponent<SpriteRenderer>().sprite = mud;
    // Each step reports the left wheel touching the mud ground, then runs one physics step and one
    // frame, so the wheel contact is renewed on every step.
    void touchFor(int steps) {
      for (var i = 0; i < steps; i++) {
        EngineHost.sendMessage(car.leftWheel.gameObject, "OnCollisionStay2D", new Collision2D { rigidbody = ground });
        EngineHost.fixedStep();
        EngineHost.frame();
      }
    }

    // Touching the ground alone starts no loop; the drive sound also needs Space held.
    touchFor(2);
    Assert.Null(Object.FindObjectOfType<ContinuousSoundHelper>());
    EngineHost.key(KeyCode.Space, true);
    touchFor(2);
    var loop = Object.FindObjectOfType<ContinuousSoundHelper>().GetComponent<AudioSource>();
    // The level camera stands 7 units ahead of the car: 7 / 50 down the curve.
    Assert.Equal(("mud", true, 0.86f), (loop.clip.name, loop.isPlaying, (float) System.Math.Round(loop.volume, 2)));
    // One-shot effects of the level follow the level part's curve once its distance is on.
    Assert.Equal(1, Assets.Code.Screens.PlayScreen.instance.get.soundEffectVolume(car.body.position));
    (part.useSoundEffectPlayerDistance, part.soundDistanceCurve) = (true, info.curve);
    // Once the curve is switched on, the 7-unit distance gives 1 - 0.14 = 0.86 instead of the flat
    // 1.
    Assert.Equal(0.86f, Assets.Code.Screens.PlayScreen.instance.get.soundEffectVolume(car.body.position), 2);

    // Moving the car to x = 60 ends the level, and the drive loop's helper must be gone after two
    // more steps.
    car.body.position = new Vector2(60, 0);
    touchFor(2);
    Assert.Null(Object.FindObjectOfType<ContinuousSoundHelper>());
  }
}
