/*
 * Lists game-specific and integration-specific defines as enum values.
 */
namespace Assets.Configuration {
  public enum GameDefine {
    // Game specific
    ALL_WORLDS_UNLOCKED,
    ALL_CONTENT_UNLOCKED,
    GAME_PONY,

    // Integration specific
    UNITY_WILDTANGENT,
    UNITY_AMAZON_UNDERGROUND,
    UNITY_AMAZON_REGULAR
  }
}
