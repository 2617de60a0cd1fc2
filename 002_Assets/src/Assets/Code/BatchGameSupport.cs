/*
 * Exposes one IBatchGameSupport through a static property, which always returns the single
 * FakeBatchGameSupport instance. That instance's createBatchCfg ignores every argument and returns
 * an empty Option, so callers never receive a BatchCfg.
 */
using System.Collections.Immutable;
using Assets.Code.Models;
using Assets.Code.Screens.Factories;
using Assets.Code.Utils;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code
{
    /** Contains code needed for monetizing this game within batch.  **/
    public static class BatchGameSupport
    {
        public static IBatchGameSupport instance
        {
            get
            {
                return FakeBatchGameSupport.instance;
            }
        }
    }

    /** Fake type used as a placeholder **/
    class FakeBatchGameSupport : IBatchGameSupport
    {
        public static readonly FakeBatchGameSupport instance = new FakeBatchGameSupport();
        /// <summary>
        /// The private constructor makes the static readonly field the only instance.
        /// </summary>
        FakeBatchGameSupport() { }

        public Option<BatchCfg> createBatchCfg(ImmutableArray<WorldModel> wModels, IRxRef<bool> batchUnlockedAll, CyteRo analytics, DialogFactory dialogFactory) => F.none<BatchCfg>();
    }
}
