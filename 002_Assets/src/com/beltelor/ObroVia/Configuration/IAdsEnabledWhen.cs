namespace com.beltelor.ObroVia.Configuration {
  /// <summary>When ads are shown: one of the AdsEnabledWhen cases.</summary>
  public interface IAdsEnabledWhen { }
}
