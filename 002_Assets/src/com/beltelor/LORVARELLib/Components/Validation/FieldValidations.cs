using System;
using AdvancedInspector;

namespace com.beltelor.LORVARELLib.Components.Validation {
  public static class FieldValidations {
    /// <summary>
    /// Inspector help for a text field: an error when a required value is empty or the value is
    /// longer than maxLength, else no message.
    /// </summary>
    public static HelpItem strHelp(Fn<string> value, int maxLength, bool required) {
      var s = value() ?? "";
      if (required && s.Trim().Length == 0) return new HelpItem(HelpType.Error, "Can't be empty!");
      if (s.Length > maxLength) return new HelpItem(HelpType.Error, $"Too long: {s.Length} > {maxLength}!");
      return new HelpItem(HelpType.None, $"{s.Length}/{maxLength}");
    }
  }
}
