namespace Assets.Code.GameType {
  /// <summary>What the build sells besides the game IAPs: worlds and cars, each its own product.</summary>
  public static class IAPOptions {
    public static bool useUnlockWorld = true, useUnlockCar = true;
  }
}
