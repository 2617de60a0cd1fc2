using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android.Bindings.android.telephony {
  public class TelephonyManager : Binding {
    public TelephonyManager(AndroidJavaObject java) : base(java) { }

    /// <summary>The ISO country code of the SIM, else of the network; None when both are empty.</summary>
    public Option<string> phoneCountryIso =>
      countryIso("getSimCountryIso") | countryIso("getNetworkCountryIso");

    Option<string> countryIso(string method) => F.opt(java.Call<string>(method)).filter(s => s.Length != 0);
  }
}
