/*
 * Lets a screen element be initialized from a single WorldModel.
 */
using Assets.Code.Models;

namespace Assets.Code.Screens {
  public interface IWorldBoundedScreenElement {
    void init(WorldModel world);
  }
}
