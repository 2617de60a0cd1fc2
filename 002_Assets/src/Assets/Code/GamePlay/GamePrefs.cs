namespace Assets.Code.GamePlay {
  /// <summary>The game's own player prefs, apart from the models'.</summary>
  public class GamePrefs { }
}
