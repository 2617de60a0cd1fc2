/*
 * Typed wrappers for GreedyGame unit id strings, plus an IGreedyGameAgent implementation that
 * forwards every call unchanged to a wrapped GreedyGameAgent.
 */
using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using GreedyGame.Runtime;
using JetBrains.Annotations;
using Object = UnityEngine.Object;

namespace Assets.Code.Ads.GreedyGame {
  /// <summary>
  /// Separate struct types keep native and float unit ids from being passed in place of each other.
  /// ToString prints the type name around the raw value, e.g. GreedyGameNativeUnitId[abc].
  /// </summary>
  public struct GreedyGameNativeUnitId {
    public readonly string value;
    public GreedyGameNativeUnitId(string value) { this.value = value; }
    public static GreedyGameNativeUnitId a(string value) => new GreedyGameNativeUnitId(value);
    public override string ToString() => $"{nameof(GreedyGameNativeUnitId)}[{value}]";
  }

  public struct GreedyGameFloatUnitId {
    public readonly string value;
    public GreedyGameFloatUnitId(string value) { this.value = value; }
    public static GreedyGameFloatUnitId a(string value) => new GreedyGameFloatUnitId(value);
    public override string ToString() => $"{nameof(GreedyGameFloatUnitId)}[{value}]";
  }

  /// <summary>
  /// Adapter so callers can depend on the IGreedyGameAgent interface instead of the SDK class. It
  /// holds no state beyond the agent reference, and every method passes its arguments straight
  /// through.
  /// </summary>
  public class RealGreedyGameAgent : IGreedyGameAgent {
    readonly GreedyGameAgent agent;

    public RealGreedyGameAgent(GreedyGameAgent agent) { this.agent = agent; }

    public void init(IAgentListener listener) => agent.init(listener);

    public void getFloatUnitTexture(
      string unit_id, GreedyGameAgent.AdunitListener listener
    ) => agent.getFloatUnitTexture(unit_id, listener);

    public void getNativeUnitTexture(
      string unit_id, GreedyGameAgent.AdunitListener listener
    ) => agent.getNativeUnitTexture(unit_id, listener);

    public void showEngagementWindow(string unit_id) => agent.showEngagementWindow(unit_id);
  }
}
