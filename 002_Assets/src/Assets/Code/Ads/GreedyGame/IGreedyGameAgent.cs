/*
 * Agent contract used by the manager and instance and implemented by FakeGreedyGameAgent; textures
 * come back through AdunitListener callbacks.
 */
using GreedyGame.Runtime;

namespace Assets.Code.Ads.GreedyGame {
  public interface IGreedyGameAgent {
    void init(IAgentListener listener);
    void getFloatUnitTexture(string unit_id, GreedyGameAgent.AdunitListener listener);
    void getNativeUnitTexture(string unit_id, GreedyGameAgent.AdunitListener listener);
    void showEngagementWindow(string unit_id);
  }
}
