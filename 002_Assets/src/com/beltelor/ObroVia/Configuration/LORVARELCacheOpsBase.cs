/*
 * Stores and loads one cached value of type A as bytes, using the reader-writer each subclass
 * supplies. A read that fails at the file or decoding step erases the blob through delete, so the
 * next read finds nothing instead of the same bad bytes. store and delete only log their failures
 * and do not pass them to the caller.
 */
using System;
using com.beltelor.LORVARELLib.caching;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using F = com.beltelor.LORVARELLib.Functional.F;

namespace com.beltelor.ObroVia.Configuration {
  public abstract class LORVARELCacheOpsBase<A> {
    public abstract ISerializedRW<A> serializedRW { get; }

    public void store(ICachedBlob<byte[]> blob, A cfgSrc, ILog log) {
      blob.store(serializedRW.serialize(cfgSrc).toArray())
          .voidFold(_ => {
            if (log.isInfo()) log.info($"Fetched config cached to {blob}");
          }, e => {
            var ioEx = F.opt(e as System.IO.IOException);
            // A full disk is not logged; every other failure is.
            if (!ioEx.exists(_e => _e.Message.Contains("Disk full.")) && log.isWarn())
              log.warn($"Can't cache fetched config to {blob}: {e}");
          });
    }

    /// <summary>
    /// Only the first value blob.read yields is used, since the loop returns on it; a read that
    /// yields nothing returns none.
    /// </summary>
    public Option<A> read(ICachedBlob<byte[]> blob, ILog log) {
      foreach (var tryArr in blob.read()) {
        Either<string, A> either =
          tryArr.toEither
                .map(
                  e => $"Reading file failed: {e}",
                  a => {
                    // Decoding starts at offset 0 of the read bytes; a failed decode becomes a
                    // Left message that names A.
                    var b = serializedRW.deserialize(a, 0);
                    return b.map(_ => _.value).toRight($"Can't deserialize {a} as {typeof(A)}");
                  }
                )
                .flatten();
        foreach (var error in either.leftValue) {
          if (log.isInfo()) log.info($"Reading cached config from {blob} failed, will erase. Error was: {error}");
          delete(blob, log);
        }
        return either.rightValue;
      }

      return F.none<A>();
    }

    public void delete(ICachedBlob blob, ILog log) {
      foreach (var error in blob.clear().exception) {
        if (log.isInfo()) log.info($"Deleting corrupt cached config from {blob} failed. Error was: {error}");
      }
    }
  }
}
