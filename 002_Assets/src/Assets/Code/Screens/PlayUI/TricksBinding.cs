using System;
using Assets.Code.Screens.Bindings;
using Assets.Code.Sounds;
using com.beltelor.ObroVia.unity_serialization;
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>The trick feedback of the play UI: an animation and a sound per trick.</summary>
  [Serializable]
  public class TricksBinding {
    public GameObject container;
    public BackflipEffectBinding backFlipAnim, frontFlipAnim;
    public DOTweenAnimation wheelieAnim;
    public SoundInfo backFlipSound, frontFlipSound, wheelieSound;
  }

  [Serializable] public class TricksBindingOption : UnityOption<TricksBinding> {}
}
