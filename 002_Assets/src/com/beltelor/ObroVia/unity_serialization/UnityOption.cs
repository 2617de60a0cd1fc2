/*
 * Declares inspector-serializable optional values for concrete Unity types. The generic base
 * labels the value field "Value" in the AdvancedInspector view. Each concrete subclass closes the
 * generic type, because Unity only serializes non-generic classes marked Serializable. The
 * GameObject variant adds constructors and a setter for the set flag.
 */
using com.beltelor.LORVARELLib.Components.Validation;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;

namespace com.beltelor.ObroVia.unity_serialization {
  public abstract class UnityOptionGenericType<A> : UnityOption<A> {
    /// <summary>
    /// Every subclass shares this single label, whatever its element type.
    /// </summary>
    protected override AdvancedInspector.Description description { get; } = new AdvancedInspector.Description("Value");
    
    protected UnityOptionGenericType() {}

    protected UnityOptionGenericType(Option<A> value) : base(value) { }
  }
  
  [System.Serializable]
  public class UnityOptionInt : UnityOptionGenericType<int> {}
  [System.Serializable]
  public class UnityOptionFloat : UnityOptionGenericType<float> {}
  [System.Serializable]
  public class UnityOptionBool : UnityOptionGenericType<bool> {}
  [System.Serializable]
  public class UnityOptionVector2 : UnityOptionGenericType<Vector2> { }
  [System.Serializable]
  public class UnityOptionVector3 : UnityOptionGenericType<Vector3> { }
  [System.Serializable]
  public class UnityOptionVector4 : UnityOptionGenericType<Vector4> { }
  [System.Serializable]
  public class UnityOptionColor : UnityOptionGenericType<Color> { }
  [System.Serializable]
  public class UnityOptionGraphicStyle : UnityOptionGenericType<GraphicStyle> { }
  [System.Serializable]
  public class UnityOptionAudioClip : UnityOptionGenericType<AudioClip> { }

  /// <summary>
  /// This is the only variant here that exposes a constructor taking an Option, so it can be built
  /// already set or unset.
  /// </summary>
  [System.Serializable]
  public class UnityOptionGameObject : UnityOptionGenericType<GameObject> {
    public UnityOptionGameObject() {}
    public UnityOptionGameObject(Option<GameObject> value) : base(value) {}

    /// <summary>
    /// Writes only the inherited isSome flag. No value is passed or assigned here.
    /// </summary>
    public void changeIsSet(bool isSet) { isSome = isSet; }
  }
}
