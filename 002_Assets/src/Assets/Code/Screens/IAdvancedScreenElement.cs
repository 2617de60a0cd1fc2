/*
 * Lets a screen element be initialized from an AdvancedGameModel.
 */
using Assets.Code.Models;

namespace Assets.Code.Screens {
  public interface IAdvancedScreenElement {
    void initAdvanced(AdvancedGameModel model);
  }
}
