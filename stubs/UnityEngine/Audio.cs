// Stand-in for the Unity engine's audio as data: sources keep their settings and "play" on the DSP clock, which
// follows the host's unscaled time; no sound is made.
using System;
using UnityEngine.Audio;

namespace UnityEngine {
  public class AudioClip : Object {
    public float length { get; private set; }

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
      new AudioClip { name = name, length = (float) lengthSamples / frequency };
  }

  public static class AudioSettings {
    // Seconds of unscaled time since the host's reset, advanced by EngineHost.frame.
    public static double dspTime => Time.unscaledTimeD;
  }

  public class AudioSource : Behaviour {
    bool playing;
    double startDsp;
    float offset;

    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1;
    public float pitch { get; set; } = 1;
    public bool mute { get; set; }
    public bool loop { get; set; }
    public AudioMixerGroup outputAudioMixerGroup { get; set; }

    public void Play() => PlayScheduled(AudioSettings.dspTime);
    public void PlayScheduled(double time) {
      playing = true;
      startDsp = time;
    }
    public void Stop() {
      playing = false;
      offset = 0;
    }

    double position => offset + Math.Max(0, AudioSettings.dspTime - startDsp);

    // A scheduled source counts as playing, as in Unity; without loop it stops at the clip's end.
    public bool isPlaying => playing && clip != null && isActiveAndEnabled && (loop || position < clip.length);

    public float time {
      get {
        if (!playing || clip == null) return offset;
        var p = position;
        if (loop) return clip.length > 0 ? (float) (p % clip.length) : 0;
        return p < clip.length ? (float) p : 0;
      }
      set {
        offset = value;
        if (playing) startDsp = Math.Max(startDsp, AudioSettings.dspTime);
      }
    }
  }
}

namespace UnityEngine.Audio {
  public class AudioMixerGroup : Object { }

  public class AudioMixerSnapshot : Object { }
}
