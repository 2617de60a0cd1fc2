using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code {
  /// <summary>
  /// The player's settings, kept in prefs; each change is written back at once.
  /// </summary>
  public static class Settings {
    public static readonly RxRef<bool>
      musicEnabled = PrefVal.player.boolean("settings|music", true).toRxRef(),
      soundsEnabled = PrefVal.player.boolean("settings|sounds", true).toRxRef(),
      accelerometerControls = PrefVal.player.boolean("settings|accelerometer", false).toRxRef();
  }
}
