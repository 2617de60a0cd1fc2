/*
 * Completes a future the first time its source is both readable and mappable, reading the source
 * again on each tryInit until then. After that, calls return the stored value and never read the
 * source again.
 */
using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.ObroVia.Analytics;

namespace com.beltelor.ObroVia.Init {
  /// <summary>
  /// A subsystem that starts once its source can be read and mapped; until then each tryInit tries
  /// again.
  /// </summary>
  public class DelayedInitSubsystem<Source, MapResult> : IDelayedInitSubsystem<MapResult> {
    readonly Fn<Option<Source>> readSource;
    readonly Fn<Source, Option<MapResult>> mapper;
    readonly string name;
    readonly ILog log;
    readonly Promise<MapResult> promise;

    public Future<MapResult> future { get; }

    public DelayedInitSubsystem(
      Fn<Option<Source>> readSource, Fn<Source, Option<MapResult>> mapper, string name, ILog log,
      CyteRo analytics
    ) {
      this.readSource = readSource;
      this.mapper = mapper;
      this.name = name;
      this.log = log;
      // Completing this promise inside tryInit is the only way the future resolves here.
      future = Future<MapResult>.async(out promise);
    }

    public Option<MapResult> tryInit() {
      if (future.isCompleted) return future.value;
      foreach (var source in readSource()) {
        var result = mapper(source);
        foreach (var r in result) {
          promise.complete(r);
          if (log.isDebug()) log.debug($"{name}: initialized");
          return result;
        }
        // An unmappable source is logged and None is returned, and the next call reads and maps it
        // afresh.
        if (log.isWarn()) log.warn($"{name}: source read but could not be mapped: {source}");
        return result;
      }
      if (log.isDebug()) log.debug($"{name}: no source yet");
      return F.none<MapResult>();
    }
  }
}
