using UnityEngine;

namespace Assets.Code.Sounds {
  [CreateAssetMenu]
  public class SoundInfo : SoundInfoBase {
    public AudioClip clip;
    public float volume = 1;

    /// <summary>
    /// A one-shot on an object of its own, which outlives scene loads and goes when the clip ends.
    /// </summary>
    public void play(float volume = 1f) {
      var go = new GameObject(name);
      DontDestroyOnLoad(go);
      internalPlay(clip, go, 1, this.volume * volume, false);
      Destroy(go, clip.length);
    }
  }

  public static class SoundInfoExts {
    public static void playIfSet(this SoundInfo sound) {
      if (sound) sound.play();
    }
  }
}
