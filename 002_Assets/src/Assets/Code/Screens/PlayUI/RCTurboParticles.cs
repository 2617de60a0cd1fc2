/*
 * Switches emission on or off for the configured particle systems, all together. Awake caches
 * their emission modules and turns them off, so setEmission relies on Awake having run.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Extensions;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  public class RCTurboParticles : MonoBehaviour, IMB_Awake {
    [SerializeField] ParticleSystem[] particles;
    ParticleSystem.EmissionModule[] emissions;

    public void Awake() {
      emissions = particles.map(p => p.emission);
      setEmission(false);
    }

    public void setEmission(bool enabled) {
      for (int i = 0; i < emissions.Length; i++) {
        // The cached EmissionModule is a struct handle, and writing through it changes its
        // particle system.
        emissions[i].enabled = enabled;
      }
    }
  }
}
