using com.beltelor.LORVARELLib.Android.Bindings;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android.Ads {
  /// <summary>A Java interstitial of the maker's wrappers: load, isReady, show.</summary>
  public class StandardInterstitial : Binding, IStandardInterstitial {
    public StandardInterstitial(AndroidJavaObject java) : base(java) { }

    public void load() => java.Call("load");
    public bool ready => java.Call<bool>("isReady");
    public void show() => java.Call("show");
  }
}
