using System;
using System.Collections;

namespace Assets.Code.Init {
  /// <summary>The main controller of the FKRs games, whichever game type the scene's data is.</summary>
  public class MainControllerFKRs : MainController<AdsInitPart, ScreensInitPart, PurchasesInitPart> {
    public static IEnumerator run(
      MainControllerCommonArgs args, Fn<AdsInitPart> createAdsPart,
      CreateScreensPart createScreensPart, CreatePurchasesPart createPurchasesPart
    ) => init(args, createAdsPart, createScreensPart, createPurchasesPart);
  }
}
