/*
 * Component that tracks at most one ContinuousSoundHelper, which it spawns on a new GameObject
 * when playing starts. playWithVolume does nothing while that helper exists, so repeated play
 * calls don't stack. stop passes the stop to the helper and clears the reference so a later play
 * can start again. setVolume only acts while playing, and init must set soundInfo unless the
 * inspector already did.
 */
using Code.events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace Assets.Code.Sounds {
  class ContinuousSoundPlayer : MonoBehaviour
  {
    [SerializeField] ContinuousSoundInfo soundInfo;
    [SerializeField] bool playOnEnable;

    ContinuousSoundHelper playingAudio;

    [SerializeField] float defaultPlayVolume = 1f;

    public void init(ContinuousSoundInfo soundInfo, bool playOnEnable = false) {
      this.soundInfo = soundInfo;
      this.playOnEnable = playOnEnable;
    }
    
    public void play() {
      playWithVolume(defaultPlayVolume);
    }

    public void playWithVolume(float volume) {
      if (playingAudio) return;
      playingAudio = new GameObject("Continuous Sound").AddComponent<ContinuousSoundHelper>();
      playingAudio.init(gameObject, soundInfo, volume);
    }

    public void stop() {
      if (playingAudio) {
        playingAudio.stop();
        playingAudio = null;
      }
    }

    public void OnEnable() {
      if (playOnEnable) {
        play();
      }
    }

    public void setVolume(float volume) {
      if (playingAudio) {
        playingAudio.volumeMultiplier = volume;
      }
    }
  }
}
