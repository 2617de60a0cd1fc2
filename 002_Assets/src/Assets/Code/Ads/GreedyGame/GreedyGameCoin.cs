/*
 * Coin native ad whose instances all read textures from one shared static list, which starts
 * empty.
 */
using System.Collections.Immutable;
using AdvancedInspector;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  public class GreedyGameCoin : GreedyGameNativeAd {
    [System.NonSerialized]public static ImmutableList<Texture2D> textures = 
      ImmutableList<Texture2D>.Empty;

    public override System.Collections.Generic.IList<Texture2D> textureSource => textures;
  }
}
