/*
 * A serializable optional SoundInfo, for fields that may hold no sound.
 */
using System;
using com.beltelor.ObroVia.unity_serialization;

namespace Assets.Code.Sounds {
  [Serializable]
  public class SoundInfoOption : UnityOption<SoundInfo> { }
}
