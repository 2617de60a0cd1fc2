/*
 * Plays a chain asset's clips back to back on two alternating non-looping AudioSources, wrapping
 * to the first clip after the last. init must run before Update, which reads both sources. init
 * schedules the first clip now and the second at the end of the first. Once the current source
 * stops, Update schedules the following clip on that source after the other source's remaining
 * time, then swaps the two roles.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Sounds {
  public class ChainBackgroundPlayer : MonoBehaviour, IMB_Update {
    ChainBackgroundAudio chainSO;
    int chainIndex = 0;

    AudioSource currentSource;
    AudioSource nextSource;

    public void init(ChainBackgroundAudio chainSO) {
      this.chainSO = chainSO;
      currentSource = createAudioSource();
      nextSource = createAudioSource();
      playNext(currentSource, 0f);
      playNext(nextSource, currentSource.clip.length);
    }

    AudioSource createAudioSource() {
      var audioSource = gameObject.AddComponent<AudioSource>();
      audioSource.loop = false;
      return audioSource;
    }

    void playNext(AudioSource audio, float delay) {
      audio.clip = chainSO.chain[chainIndex];
      audio.PlayScheduled(AudioSettings.dspTime + delay);
      if (++chainIndex >= chainSO.chain.Length) chainIndex = 0;
    }

    public void Update() {
      if (!currentSource.isPlaying) {
        playNext(currentSource, nextSource.clip.length - nextSource.time);
        swap();
      }
    }

    void swap() {
      var tmp = currentSource;
      currentSource = nextSource;
      nextSource = tmp;
    }
  }
}
