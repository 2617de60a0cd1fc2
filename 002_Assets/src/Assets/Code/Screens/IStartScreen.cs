/*
 * Adds to the screen contracts a showTLPXPromo call that takes a single flag.
 */
namespace Assets.Code.Screens {
  public interface IStartScreen: IUsableScreen, IScreen {
    void showTLPXPromo(bool showLORVARELXpromo);
  }
}
