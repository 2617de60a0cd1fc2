using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Sounds {
  /// <summary>
  /// Plays a ContinuousSoundInfo on its own object, its volume following the source's distance to
  /// the camera each frame, until stopped or the source is gone.
  /// </summary>
  public class ContinuousSoundHelper : MonoBehaviour, IMB_Update {
    public float volumeMultiplier = 1;

    GameObject source;
    ContinuousSoundInfo info;
    float volume;
    AudioSource[] audioSources;

    public void init(GameObject source, ContinuousSoundInfo info, float volume) {
      this.source = source;
      this.info = info;
      this.volume = volume;
      info.play(gameObject, currentVolume);
      audioSources = GetComponents<AudioSource>();
    }

    float currentVolume => volume * volumeMultiplier * info.calculateVolume(source.transform.position);

    public void Update() {
      if (!source) {
        stop();
        return;
      }
      var v = currentVolume;
      foreach (var audioSource in audioSources) audioSource.volume = v;
    }

    public void stop() => Destroy(gameObject);
  }
}
