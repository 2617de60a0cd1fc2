/*
 * Declares subsystem init contracts: tryInit returns an Option of the subsystem, the delayed
 * variant also exposes a Future of it, and a separate Rocq analytics interface has a plain
 * initialize.
 */
namespace com.beltelor.ObroVia.Init;
using System.Security.Policy;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.ObroVia.Analytics;

// @formatter:off
public interface IRocqAnalytics {
  void initialize();
}

public interface ITryInitSubsystem<A> {
  Option<A> tryInit();
}

public interface IDelayedInitSubsystem<A> : ITryInitSubsystem<A> {
  Future<A> future { get; }
}
