/*
 * Declares a single parameterless run action with no result for implementers.
 */
namespace Assets.Code.Models {
  public interface IOnLevelLoad {
    void run();
  }
}
