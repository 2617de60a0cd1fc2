// Stand-in for the GreedyGame Unity SDK (GreedyGame.Runtime): its agent and agent listener. There is
// no campaign: init says so and reports onUnavailable a frame later, and every unit texture
// request is answered a frame later without a texture.
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

namespace GreedyGame.Runtime {
  public interface IAgentListener {
    void onAvailable();
    void onUnavailable();
    void onProgress(int progress);
    void onFound();
  }

  public class GreedyGameAgent {
    public delegate void AdunitListener(string unit_id, Texture2D texture);

    public void init(IAgentListener listener) => ASync.AfterXFrames(1, () => {
      AdStandIns.log("GreedyGame", "init: no campaign");
      listener.onUnavailable();
    });

    public void getFloatUnitTexture(string unit_id, AdunitListener listener) =>
      ASync.AfterXFrames(1, () => listener(unit_id, null));

    public void getNativeUnitTexture(string unit_id, AdunitListener listener) =>
      ASync.AfterXFrames(1, () => listener(unit_id, null));

    public void showEngagementWindow(string unit_id) { }
  }
}
