/*
 * Stores an optional log level as a player preference and applies it to a log on request. When the
 * debug console opens, it offers commands to show the level, clear it or set it to any defined
 * level.
 */
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using static com.beltelor.LORVARELLib.Data.PrefVal;

namespace com.beltelor.ObroVia {
  public static class ReadLogLevel {
    public static readonly PrefVal<Option<Log.Level>> level =
      player.custom(
        "ReadLogLevel_level_v2", F.none<Log.Level>(),
        lOpt => lOpt.fold("none", l => ((int) l).ToString()),
        s => {
          // "none", non-numeric text and integers that are not a defined Log.Level all parse to
          // None. Because d.some() always reports success, a bad stored string reads as no level.
          var d =
            s == "none"
              ? F.none<Log.Level>()
              : s.parseInt().rightValue.flatMap(
                  i => F.doTry(() => checked((Log.Level) i)).toOption.filter(System.Enum.IsDefined)
                );
          return d.some();
        }
      );

    static ReadLogLevel() {
      DConsole.instance.onShow += dc => {
        var registrar = dc.registrarFor(nameof(ReadLogLevel));
        registrar.register("current", () => level.value);
        registrar.register("clear", () => level.value = Option<Log.Level>.None);
        foreach (var l in EnumUtils.GetValues<Log.Level>())
          registrar.register($"set {l}", () => level.value = l.some());
      };
    }

    /// <summary>
    /// When no level is stored, log.level is left unchanged.
    /// </summary>
    public static void readLogLevel(this ILog log) {
      foreach (var l in level.value)
        log.level = l;
    }
  }
}
