/*
 * Turns configured GreedyGame unit ids into texture futures once the agent reports availability.
 * Each id future is zipped with the availability gate and keeps only the id, then fetches through
 * the agent's float or native texture call. Fetch callbacks complete their promises on the main
 * thread. Billboard and coin textures are appended to static lists on GreedyGameBillboard and
 * GreedyGameCoin, and nativeAdsAvailable reads those lists.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Logger;
using static com.beltelor.LORVARELLib.Functional.F;
using GGAdunitListener = GreedyGame.Runtime.GreedyGameAgent.AdunitListener;

namespace Assets.Code.Ads.GreedyGame {
  /// <summary> Loads GreedyGame resources and pre-fetches them. </summary>
  public class GreedyGameLORVARELManager {
    public readonly Future<Texture2D> mainLogoF;
    public readonly Future<FloatUnit> floatUnitF;

    readonly Ref<ImmutableList<Texture2D>> billboardRef;
    readonly Ref<ImmutableList<Texture2D>> coinRef;

    [SuppressMessage("ReSharper", "LocalFunctionHidesMethod")]
    public GreedyGameLORVARELManager(GreedyGameInstance gg, GreedyGameValues values) {
      // This is derived from the listener's availability future, and both texture chains wait on
      // it before fetching anything.
      var availableF =
        gg.listener.available
          .collect(available => available.opt(unit));

      // These Refs read and write static fields, so every manager instance shares and appends to
      // the same texture lists.
      billboardRef = Ref.a(() => GreedyGameBillboard.textures, v => GreedyGameBillboard.textures = v);
      coinRef = Ref.a(() => GreedyGameCoin.textures, v => GreedyGameCoin.textures = v);
      
      floatUnitF =
        values.floatUnitId.toFuture()
        .zip(availableF, Fn.keep1stArg)
        .flatMap(id =>
          fetchTexture(id.value, gg.agent.getFloatUnitTexture)
          .map(texture => new FloatUnit(texture, id, gg.agent))
        );

      mainLogoF =
        values.mainLogoUnitId.toFuture()
        .zip(availableF, Fn.keep1stArg)
        .flatMap(id => {
          // Billboard and coin fetches start here, inside the logo chain, so they begin only after
          // the logo id and availability have both completed. mainLogoF itself completes with the
          // logo texture alone.
          var fetch = new Fetch(gg.agent.getNativeUnitTexture);
          fetchTextures(fetch, values.billboardNativeUnitIds, billboardRef);
          fetchTextures(fetch, values.coinNativeUnitIds, coinRef);
          return fetchTexture(id.value, fetch);
        });
    }

    /// <summary> Fetch specified unit ids and put their textures in specified list. </summary>
    private static void fetchTextures(
      Fetch fetch, ImmutableArray<GreedyGameNativeUnitId> ids, 
      Ref<ImmutableList<Texture2D>> target
    ) {
      foreach (var id in ids)
        fetchTexture(id.value, fetch)
        .onComplete(texture => {
          // Textures are appended in the order their fetches complete, not in id order. With three
          // billboard ids, the logged count goes 1, 2, 3 as each one arrives.
          target.value = target.value.Add(texture);
          if (Log.isDebug) Log.rdebug($"GreedyGame fetch for {id} done, {target.value.Count} textures loaded.");
        });
    }

    /// <summary> Represents resulting values of fetching unit. </summary>
    public struct FloatUnit {
      public readonly Texture2D texture;
      public readonly GreedyGameFloatUnitId id;
      readonly IGreedyGameAgent agent;

      public FloatUnit(Texture2D texture, GreedyGameFloatUnitId id, IGreedyGameAgent agent) {
        this.texture = texture;
        this.id = id;
        this.agent = agent;
      }

      public void clicked() => agent.showEngagementWindow(id.value);
    }

    public bool nativeAdsAvailable
      => billboardRef.value.nonEmpty() || coinRef.value.nonEmpty();

    delegate void Fetch(string unitId, GGAdunitListener listener);

    static Future<Texture2D> fetchTexture(string unitId, Fetch fetch) =>
      Future.a<Texture2D>(promise => {
        if (Log.isDebug) Log.rdebug($"GreedyGame fetch for unit '{unitId}' starting.");

        fetch(unitId, (unit_id, texture) => {
          // Only a texture that Unity's bool conversion treats as present completes the promise,
          // and that completion is posted to the main thread.
          if (texture) ASync.OnMainThread(() => promise.complete(texture));
          if (Log.isDebug) Log.rdebug($"GreedyGame fetch for unit '{unitId}' done, texture='{texture}'.");
        });
      });
  }
}
