/*
 * Bundles per-platform API keys and start-up callbacks into a value type and exposes an init entry
 * point. init does not read the configuration it is given; it returns the shared FakeBatchOps
 * instance.
 */
using System;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.ObroVia {
    public struct BatchCfg {
        public readonly string androidApiKey, iosApiKey;
        public readonly BatchCfg.SetupCallbacks setupCallbacks;

        public BatchCfg(
            string androidApiKey, string iosApiKey, BatchCfg.SetupCallbacks setupCallbacks
        ) {
            this.androidApiKey = androidApiKey;
            this.iosApiKey = iosApiKey;
            this.setupCallbacks = setupCallbacks;
        }

        public override string ToString() {
            return $"Batch[{nameof(androidApiKey)}: {androidApiKey}, " +
                   $"{nameof(iosApiKey)}: {iosApiKey}, " +
                   $"{nameof(setupCallbacks)}: {setupCallbacks}]";
        }

        /// <summary>
        /// A pair of hooks named for running before and after start-up; each takes Unit, so neither
        /// receives any data.
        /// </summary>
        public struct SetupCallbacks {
            public Act<Unit> beforeStart, afterStart;

            public SetupCallbacks(Act<Unit> beforeStart, Act<Unit> afterStart) {
                this.beforeStart = beforeStart;
                this.afterStart = afterStart;
            }

            /// <summary>
            /// A shared no-op pair for callers that have nothing to run; both actions discard their
            /// argument.
            /// </summary>
            public static readonly SetupCallbacks empty = new SetupCallbacks(
              _ => { },
              _ => { }
            );
        }
    }

    public static class BatchSupport {
        /// <summary>
        /// Every call returns the same FakeBatchOps.instance, whatever keys or callbacks config
        /// holds.
        /// </summary>
        public static BatchOps init(BatchCfg config) {
            return FakeBatchOps.instance;
        }
    }
}
