/*
 * When run, gives every FirefighterFire in the scene that has no extinguish sound of its own this
 * component's shared one.
 */
using Assets.Code.Models;
using Assets.Code.Sounds;
using UnityEngine;

namespace Assets.Code.Firefighters {
  public class FirefightersOnLoad : MonoBehaviour, IOnLevelLoad {
    public SoundInfo extinguishedSound;

    public void run() {
      var fires = FindObjectsOfType<FirefighterFire>();
      foreach (var fire in fires) {
        if (!fire.extinguishedSound) {
          fire.extinguishedSound = extinguishedSound;
        }
      }
    }
  }
}
