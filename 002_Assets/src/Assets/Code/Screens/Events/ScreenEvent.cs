namespace Assets.Code.Screens.Events {
  /// <summary>What a screen asks the screens part to do.</summary>
  public abstract class ScreenEvent {}

  public class ScreenEventHomeClicked : ScreenEvent {
    public static readonly ScreenEventHomeClicked instance = new ScreenEventHomeClicked();
    ScreenEventHomeClicked() {}
  }
}
