/*
 * Holds one global player, set by init, whose static play calls borrow AudioBinding clones of a
 * template from a pool. Each clone is given the pool's Release so it returns itself when done.
 * Only plain sounds check the sound setting. init must run before any play call.
 */
using System;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Code.Utils {

public class AudioPlayer {
  private static AudioPlayer instance;
  private Smooth.Pools.Pool<AudioBinding> pool;
	
  public static void init(AudioPlayer player) { instance = player; }
  public static void play(Audio audio) { instance.playAudio(audio); }
  public static void play(AudioWithFade audio, float duration) { instance.playAudio(audio, duration); }
	
  public AudioPlayer(AudioBinding binding) {
  	pool = new Smooth.Pools.Pool<AudioBinding>(
  	  () => Object.Instantiate(binding).tap(setRelease), a => a.reset());
	}
  
  public void playAudio(Audio audio) {
    if (!Settings.soundsEnabled.value) return;
  	if (audio.clip != null) pool.Borrow().play(audio);
  }
  
  public void playAudio(AudioWithFade audio, float duration) {
  	if (audio.clip != null) pool.Borrow().play(audio, duration);
  }

  void setRelease(AudioBinding a) => a.release = pool.Release;
}
}
