using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Code.CarVisuals {
  /// <summary>The car's looping engine sound; the animations swap its clip by speed.</summary>
  public class CarAudio : MonoBehaviour {
    [SerializeField] AudioSource source;

    public void init(AudioMixerGroup group) {
      if (!source) source = gameObject.AddComponent<AudioSource>();
      source.outputAudioMixerGroup = group;
    }

    /// <summary>A new clip starts from its beginning; the same clip keeps playing unless restarted.</summary>
    public void changeAudioClip(AudioClip clip, bool restart) {
      if (!source || !clip || (source.clip == clip && !restart)) return;
      source.clip = clip;
      source.loop = true;
      if (Settings.soundsEnabled.value) source.Play();
    }
  }
}
