namespace Assets.Code.Screens.Factories {
  /// <summary>Makes the game's dialogs; handed to the Batch support, which shows none.</summary>
  public class DialogFactory { }
}
