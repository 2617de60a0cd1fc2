/*
 * Builds an optional BatchCfg from the world models, a reactive unlock-all flag, analytics and a
 * dialog factory, and an empty Option means no batch config.
 */
using System.Collections.Immutable;
using Assets.Code.Models;
using Assets.Code.Screens.Factories;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code {
  public interface IBatchGameSupport {
    Option<BatchCfg> createBatchCfg(
      ImmutableArray<WorldModel> wModels, IRxRef<bool> batchUnlockedAll, CyteRo analytics,
      DialogFactory dialogFactory
    );
  }
}
