/*
 * Reads a Size from integer w and h keys, either from the node itself or from a named sub-config.
 */
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;

namespace com.beltelor.ObroVia.Configuration {
  public static class LORVARELConfigExts {
    public static Size asSize(this IConfig cfg) { return new Size(cfg.getInt("w"), cfg.getInt("h")); }

    public static Size getSize(this IConfig cfg, string key) { return cfg.getSubConfig(key).asSize(); }
  }
}
