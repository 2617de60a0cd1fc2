namespace Assets.Code.Screens {
  /// <summary>
  /// A screen the screen controller can change to.
  /// </summary>
  public interface IUsableScreen : IScreen {}
}
