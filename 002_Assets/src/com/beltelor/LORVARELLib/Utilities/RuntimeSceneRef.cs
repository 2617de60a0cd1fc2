using System;

namespace com.beltelor.LORVARELLib.Utilities {
  /// <summary>A scene a designer picks, kept by name so it can be loaded at runtime.</summary>
  [Serializable]
  public class RuntimeSceneRef {
    public string sceneName;
  }
}
