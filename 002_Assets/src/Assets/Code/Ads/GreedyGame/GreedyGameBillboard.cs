/*
 * Billboard native ad that reads its textures from a static list shared by every instance. When no
 * texture is available, the serialized mode picks between the base handling and keeping the
 * object's current texture.
 */
using System.Collections.Immutable;
using AdvancedInspector;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  public class GreedyGameBillboard : GreedyGameNativeAd {
    [System.NonSerialized]public static ImmutableList<Texture2D> textures = 
      ImmutableList<Texture2D>.Empty;

    [SerializeField] NoFillMode noFillMode;

    public override System.Collections.Generic.IList<Texture2D> textureSource => textures;

    public enum NoFillMode {
      DisableGameObject,
      LeaveDefaultTexture
    }

    protected override void onNoTexture() {
      // Only DisableGameObject defers to the base handling. LeaveDefaultTexture changes nothing
      // and only logs when logging is on.
      if (noFillMode == NoFillMode.DisableGameObject) base.onNoTexture();
      else if (shouldLog) log("No texture, leaving default for game object");
    }
  }
}
