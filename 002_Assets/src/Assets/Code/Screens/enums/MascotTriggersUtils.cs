/*
 * Maps a trigger name to its MascotTriggers value, giving none for any other string.
 */
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Screens.enums {
  public class MascotTriggersUtils {
    /// <summary>
    /// Matching is exact and case-sensitive, so "Jump" or null yield none.
    /// </summary>
    public static Option<MascotTriggers> getEnumFromString(string name) {
        return
        name == "eyes"   ? F.some(MascotTriggers.eyes) :
        name == "jump"   ? F.some(MascotTriggers.jump) :
        name == "sad"    ? F.some(MascotTriggers.sad) :
        name == "scale"  ? F.some(MascotTriggers.scale) :
        name == "talk"   ? F.some(MascotTriggers.talk) :
        F.none<MascotTriggers>();
      }
  }
}
