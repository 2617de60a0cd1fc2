/*
 * Receives agent lifecycle callbacks and turns them into the available future. onAvailable
 * completes it with true and onUnavailable with false, so whichever arrives first decides the
 * result. Progress and found callbacks only log, and all logging is skipped unless the logger is
 * at debug level.
 */
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using GreedyGame.Runtime;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  public class FKRGreedyGameAgentListener : IAgentListener {
    readonly ILog logger;
    readonly Promise<bool> availableP;
    public readonly Future<bool> available;

    public FKRGreedyGameAgentListener(ILog logger) {
      this.logger = logger;
      // The promise stays private, so only the two availability callbacks can complete the public
      // future.
      available = Future<bool>.async(out availableP);
    }

    public void onAvailable() {
      if(shouldLogInit) log("onAvailable");
      availableP.complete(true);
    }

    public void onUnavailable() {
      if(shouldLogInit) log("onUnavailable");
      availableP.complete(false);
    }

    public void onProgress(int progress) {
      if(shouldLogInit) log($"{nameof(onProgress)}: {progress}");
    }

    public void onFound() {
      if(shouldLogInit) log("onFound");
    }

    bool shouldLogInit => logger.isDebug();
    void log(object o) => logger.debug($"{nameof(FKRGreedyGameAgentListener)}: {o}");
  }
}
