using UnityEngine;

namespace com.beltelor.LORVARELLib.Utilities {
  /// <summary>The platform and the store the build is for, as config servers and reports name them.</summary>
  public static class Platform {
    public static string name =>
      Application.platform == RuntimePlatform.Android ? "android"
      : Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "other";

    public static string subname =>
      Application.platform != RuntimePlatform.Android ? ""
      : Defines.UNITY_AMAZON_REGULAR || Defines.UNITY_AMAZON_UNDERGROUND ? "amazon"
      : Defines.UNITY_WILDTANGENT ? "wildtangent" : "google";

    public static string fullName => subname.Length == 0 ? name : $"{name}-{subname}";
  }
}
