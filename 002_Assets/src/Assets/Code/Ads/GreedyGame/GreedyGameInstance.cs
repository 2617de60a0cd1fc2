/*
 * Pairs an agent with a new listener. A null log falls back to the default logger, and the
 * listener gets that same logger. agent.init runs last, so the listener already exists when it is
 * passed in.
 */
using com.beltelor.LORVARELLib.Logger;

namespace Assets.Code.Ads.GreedyGame {
  public struct GreedyGameInstance {
    public readonly IGreedyGameAgent agent;
    public readonly FKRGreedyGameAgentListener listener;
    public readonly ILog log;

    public GreedyGameInstance(IGreedyGameAgent agent, ILog log = null) {
      this.agent = agent;
      this.log = log = log ?? Log.defaultLogger;
      listener = new FKRGreedyGameAgentListener(log);
      if (log.isDebug()) log.debug($"Initializing {nameof(GreedyGameInstance)}");
      agent.init(listener);
    }
  }
}
