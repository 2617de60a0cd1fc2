/*
 * Stands in for the GreedyGame agent by serving textures from a supplied dictionary future. The
 * constructor zips a listener promise with the textures future. init fills that promise, so the
 * listener's onAvailable fires only after init has been called and the textures have arrived, in
 * either order. Texture requests wait on the same future and then look the unit id up in the
 * dictionary.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Logger;
using GreedyGame.Runtime;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  public class FakeGreedyGameAgent : IGreedyGameAgent {
    Future<Dictionary<string, Texture2D>> texturesF;
    readonly Promise<IAgentListener> listenerP;

    public FakeGreedyGameAgent(Future<Dictionary<string, Texture2D>> texturesF) {
      if (shouldLog) log($"constructor({texturesF})");
      this.texturesF = texturesF;
      // The future completes only when init completes listenerP, and until then the zip below
      // cannot fire.
      Future<IAgentListener> listenerF = Future<IAgentListener>.async(out listenerP);
      texturesF.onComplete(textures => {
        if (shouldLog) log($"textures complete: {textures.asString()}");
      });
      var listenerAndTexturesF = listenerF.zip(texturesF);
      listenerAndTexturesF.onComplete(t => {
        if (shouldLog) log("listener & textures complete");
        t._1.onAvailable();
      });
    }

    public void init(IAgentListener listener) {
      if (shouldLog) log($"{nameof(init)}({listener})");
      listenerP.complete(listener);
    }

    /// <summary>
    /// A unit id missing from the dictionary makes the indexer throw KeyNotFoundException inside
    /// the completion callback.
    /// </summary>
    void getUnitTexture(string unit_id, GreedyGameAgent.AdunitListener listener) =>
      texturesF.onComplete(textures => listener(unit_id, textures[unit_id]));

    public void getFloatUnitTexture(
      string unit_id, GreedyGameAgent.AdunitListener listener
    ) => getUnitTexture(unit_id, listener);

    public void getNativeUnitTexture(
      string unit_id, GreedyGameAgent.AdunitListener listener
    ) => getUnitTexture(unit_id, listener);

    public void showEngagementWindow(string unit_id) =>
      log($"{nameof(showEngagementWindow)}({unit_id})");

    static bool shouldLog => Log.isDebug;
    static void log(object o) => Log.rdebug($"{nameof(FakeGreedyGameAgent)}: {o}");
  }
}
