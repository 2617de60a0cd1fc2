/// <summary>
/// Six read-only build switches, each fixed to false, so any code gated on them stays off.
/// </summary>
static public class Defines
{ public static bool ALL_WORLDS_UNLOCKED { get; } = false;
public static bool ALL_CONTENT_UNLOCKED { get; } = false;
public static bool GAME_PONY { get; } = false;
public static bool UNITY_WILDTANGENT { get; } = false;
public static bool UNITY_AMAZON_UNDERGROUND { get; } = false;
public static bool UNITY_AMAZON_REGULAR { get; } = false;
}
