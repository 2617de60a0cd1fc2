using System;

namespace com.beltelor.LORVARELLib.validations {
  /// <summary>Marks a field that a designer must fill.</summary>
  [AttributeUsage(AttributeTargets.Field)]
  public class NonEmptyAttribute : Attribute { }
}
