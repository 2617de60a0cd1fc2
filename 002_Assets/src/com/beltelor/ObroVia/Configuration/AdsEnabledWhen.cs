/*
 * Two stateless IAdsEnabledWhen cases told apart by their type, each with a ToString that returns
 * its class name.
 */
namespace com.beltelor.ObroVia.Configuration {
  public static class AdsEnabledWhen {
    public class Never : IAdsEnabledWhen {
      public override string ToString() => "Never";
    }

    public class IfNotPurchased : IAdsEnabledWhen {
      public override string ToString() => "IfNotPurchased";
    }
  }
}
