/*
 * Drives one star display. animate replays its tween and particles and plays the sound after
 * soundEffectDelay. setActive stops the tween and either jumps it to position 1 or rewinds it.
 */
using Assets.Code.Sounds;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Screens.Bindings
{
  public class StarWithParticlesBinding : MonoBehaviour, IMB_OnEnable
  {
    public DOTweenAnimation animation;
    public ParticleSystem particles;
    public SoundInfo soundEffect;
    public float soundEffectDelay;

    public void animate()
    {
      animation.DORestart();
      animation.DOPlay();
      particles.Play();
      ASync.WithDelay(soundEffectDelay, () =>
      {
        // The sound is checked when the delay ends, so an unassigned sound is skipped.
        if (soundEffect) soundEffect.play(1f);
      }, null, TimeScale.Unity);
    }

    public void setActive(bool active)
    {
      animation.DOPause();
      if (active)
      {
        animation.DOGoto(1);
      }
      else
      {
        animation.DORewind();
      }
    }

    public void OnEnable()
    {
      // Clears particles left from an earlier play whenever the object is re-enabled.
      particles.Clear();
    }
  }
}
