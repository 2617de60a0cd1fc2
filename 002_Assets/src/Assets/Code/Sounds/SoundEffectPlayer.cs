/*
 * Plays a SoundInfo with a volume chosen by position. playAtPosition takes the volume for that
 * point from the first value PlayScreen.instance yields, and falls back to full volume 1 when it
 * yields none.
 */
using Assets.Code.Screens;
using Code.events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Sounds {
  class SoundEffectPlayer : MonoBehaviour, IMB_OnEnable
  {
    public SoundInfo soundInfo;

    public bool playOnEnable;

    public void play() {
      playAtPosition(transform.position);
    }

    public void playWithVolume(float volume) {
      if (soundInfo) soundInfo.play(volume); 
    }

    protected void playAtPosition(Vector3 pos) {
      foreach (var levelInit in PlayScreen.instance) {
        playWithVolume(levelInit.soundEffectVolume(pos));
        return;
      }
      playWithVolume(1);
    }

    public void OnEnable() {
      if (playOnEnable) {
        play();
      }
    }
  }
}
