namespace com.beltelor.LORVARELLib.Data {
  public static class PurchasePrefValExts {
    /// <summary>
    /// boolean with saveOnEveryWrite stated; a PrefVal already saves the prefs on every write.
    /// </summary>
    public static PrefVal<bool> boolean(
      this PrefVal.Storage storage, string key, bool defaultValue, bool saveOnEveryWrite
    ) => storage.boolean(key, defaultValue);
  }
}
