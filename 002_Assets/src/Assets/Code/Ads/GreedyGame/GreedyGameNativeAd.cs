using System.Collections.Generic;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  /// <summary>
  /// A placement that shows one of the prefetched GreedyGame textures of its kind on its renderer.
  /// With none it hides its game object, unless a subclass decides otherwise.
  /// </summary>
  public abstract class GreedyGameNativeAd : MonoBehaviour, IMB_Start {
    public abstract IList<Texture2D> textureSource { get; }

    public void Start() {
      var textures = textureSource;
      if (textures.Count == 0) {
        onNoTexture();
        return;
      }
      var texture = textures[Random.Range(0, textures.Count)];
      if (shouldLog) log($"Showing texture {texture}");
      GetComponent<Renderer>().material.mainTexture = texture;
    }

    protected virtual void onNoTexture() {
      if (shouldLog) log("No texture, disabling game object");
      gameObject.SetActive(false);
    }

    protected static bool shouldLog => Log.isDebug;
    protected void log(string message) => Log.rdebug($"{GetType().Name}({name}): {message}");
  }
}
