/*
 * Supplies the base class with its particle system and inner transform, always as a present
 * option. FormerlySerializedAs keeps values that were saved under the old field name.
 */
using Assets.Code.Cars;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code {
  class WheelParticles : WheelParticlesBase {
    [NotNull, SerializeField, FormerlySerializedAs("mudParticles")]
    ParticleSystem wheelParticles;
    [NotNull, SerializeField]
    Transform particlesInner;

    protected override Option<WheelParticlesBase.WheelParticles> getWheelParticlesOpt() =>
      new WheelParticlesBase.WheelParticles(wheelParticles, particlesInner).some();
  }
}
