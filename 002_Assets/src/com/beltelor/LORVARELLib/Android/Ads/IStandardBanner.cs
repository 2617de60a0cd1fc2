/*
 * A banner ad that can be loaded, shown or hidden, and destroyed.
 */
namespace com.beltelor.LORVARELLib.Android.Ads {
  public interface IStandardBanner {
    void load();
    void setVisibility(bool visible);
    void destroy();
  }
}
