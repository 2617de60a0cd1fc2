using UnityEngine;

namespace Assets.Code.Sounds {
  public abstract class SoundInfoBase : ScriptableObject {
    /// <summary>
    /// Adds a source to go that starts the clip on the DSP clock after delay seconds. With sounds
    /// off it plays muted.
    /// </summary>
    protected AudioSource internalPlay(
      AudioClip clip, GameObject go, float pitch, float volume, bool loop, float delay = 0f
    ) {
      var source = go.AddComponent<AudioSource>();
      source.clip = clip;
      source.pitch = pitch;
      source.volume = volume;
      source.loop = loop;
      source.mute = !Settings.soundsEnabled.value;
      source.PlayScheduled(AudioSettings.dspTime + delay);
      return source;
    }
  }
}
