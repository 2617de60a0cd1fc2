/*
 * Sound asset for a looping sound with an optional lead-in clip, plus a distance-based volume
 * rule. play starts the lead-in if one is set, then starts the loop, passing the lead-in length
 * (zero without one), and returns the loop's AudioSource.
 */
using System.Runtime.CompilerServices;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;
using AdvancedInspector;

namespace Assets.Code.Sounds {
  [CreateAssetMenu]
  [AdvancedInspector(true)]
  public class ContinuousSoundInfo : SoundInfoBase {
    public AudioClip optionalPreloop;
    public AudioClip loop;
    public AnimationCurve curve;

    public float maxDistance = 50;

    public AudioSource play(GameObject go, float volume) {
      var preloopDuration = 0f;
      if (optionalPreloop) {
        preloopDuration = optionalPreloop.length;
        internalPlay(optionalPreloop, go, 1, volume, false);
      }
      return internalPlay(loop, go, 1, volume, true, preloopDuration);
    }

    public float calculateVolume(Vector3 position) {
      return calculateVolume(position, curve, maxDistance);
    }

    public static float calculateVolume(Vector3 position, AnimationCurve curve, float maxDistance) {
      var cameraPos = CameraFinder.mainCameraPos;
      // The cast to Vector2 drops z, so only the planar distance to the camera counts.
      var dist = ((Vector2) (cameraPos - position)).magnitude;
      // Distance is divided by maxDistance before the curve is read; e.g. 25 units with
      // maxDistance 50 evaluates the curve at 0.5.
      float volume = curve.Evaluate(dist / maxDistance);
      if (volume < 0.02) volume = 0; // to make it possible to get a real zero
      return volume;
    }
  }
}
