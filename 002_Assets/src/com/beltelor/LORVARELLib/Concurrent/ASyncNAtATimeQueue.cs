/*
 * Limits how many asynchronous jobs run at once: enqueue pairs each input with a promise, runNext
 * starts waiting jobs while slots are free, and each completion frees a slot and starts the next,
 * in enqueue order.
 */
using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Concurrent {
  /// <summary>
  /// Runs at most maxConcurrent jobs at once; the rest wait in order until a running one completes.
  /// </summary>
  public class ASyncNAtATimeQueue<A, B> {
    readonly Act<A, Promise<B>> execute;
    readonly ushort maxConcurrent;
    readonly Queue<Tpl<A, Promise<B>>> waiting = new Queue<Tpl<A, Promise<B>>>();
    ushort running;

    public ASyncNAtATimeQueue(Act<A, Promise<B>> execute, ushort maxConcurrent) {
      this.execute = execute;
      this.maxConcurrent = maxConcurrent;
    }

    public Future<B> enqueue(A input) {
      var future = Future<B>.async(out var promise);
      // Registered before the job can start, so even a job that completes its promise inside
      // execute frees its slot.
      future.onComplete(_ => { running--; runNext(); });
      waiting.Enqueue(new Tpl<A, Promise<B>>(input, promise));
      runNext();
      return future;
    }

    void runNext() {
      // With maxConcurrent 0 no job ever starts and every returned future stays incomplete.
      while (running < maxConcurrent && waiting.Count != 0) {
        var job = waiting.Dequeue();
        running++;
        execute(job._1, job._2);
      }
    }
  }

  public static class ASyncNAtATimeQueue {
    public static ASyncNAtATimeQueue<A, B> a<A, B>(Act<A, Promise<B>> execute, ushort maxConcurrent) =>
      new ASyncNAtATimeQueue<A, B>(execute, maxConcurrent);
  }
}
