// Stand-in for the AdvancedInspector editor plug-in: its attributes and data types, as plain classes (nothing reads them at run time).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdvancedInspector {
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
  public class AdvancedInspectorAttribute : Attribute {
    public bool InspectDefaultItems { get; set; }
    public AdvancedInspectorAttribute() { }
    public AdvancedInspectorAttribute(bool inspectDefaultItems) { InspectDefaultItems = inspectDefaultItems; }
  }

  public enum InspectorLevel { Basic, Advanced, Debug }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
  public class InspectAttribute : Attribute {
    public InspectorLevel Level { get; set; }
    public string MethodName { get; set; }
    public int Priority { get; set; }
    public InspectAttribute() { }
    public InspectAttribute(InspectorLevel level) { Level = level; }
    public InspectAttribute(string methodName) { MethodName = methodName; }
  }

  public enum HelpType { None, Info, Warning, Error, INFO = Info, info = Info }

  public class HelpItem {
    public HelpType Type { get; set; }
    public string Message { get; set; }
    public HelpItem(HelpType type, string message) { Type = type; Message = message; }
  }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
  public class HelpAttribute : Attribute {
    public HelpType Type { get; set; }
    public string Message { get; set; }
    public string MethodName { get; set; }
    public HelpAttribute(HelpType type, string message) { Type = type; Message = message; }
    public HelpAttribute(string methodName) { MethodName = methodName; }
  }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
  public class GroupAttribute : Attribute {
    public string Name { get; set; }
    public string Description { get; set; }
    public GroupAttribute(string name) { Name = name; }
  }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Struct)]
  public class ExpandableAttribute : Attribute {
    public bool Expanded { get; set; }
    public bool Expandable { get; set; } = true;
    public bool AlwaysExpanded { get; set; }
    public ExpandableAttribute() { }
    public ExpandableAttribute(bool expanded, bool expandable) { Expanded = expanded; Expandable = expandable; }
  }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public class CollectionAttribute : Attribute {
    public Type EnumType { get; set; }
    public bool AlwaysExpanded { get; set; }
    public CollectionAttribute() { }
    public CollectionAttribute(Type enumType) { EnumType = enumType; }
  }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public class CreateDerivedAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public class DisplayAsParentAttribute : Attribute {
    public bool HideParent { get; set; } = true;
    public DisplayAsParentAttribute() { }
    public DisplayAsParentAttribute(bool hideParent) { HideParent = hideParent; }
  }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public class ReadOnlyAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public class RangeValueAttribute : Attribute {
    public float Min { get; set; }
    public float Max { get; set; }
    public RangeValueAttribute(float min, float max) { Min = min; Max = max; }
  }

  public enum TextFieldType { Standard, Password, Tag, Area, File, Folder }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public class TextFieldAttribute : Attribute {
    public TextFieldType Type { get; set; }
    public TextFieldAttribute(TextFieldType type) { Type = type; }
  }

  // A label for an inspected member.
  public class Description {
    public string Name { get; set; }
    public Description(string name) { Name = name; }
  }

  [Serializable]
  public struct RangeFloat {
    public float min, max;
    public RangeFloat(float min, float max) { this.min = min; this.max = max; }
  }

  // A dictionary that Unity can serialize.
  [Serializable]
  public class UDictionary<TKey, TValue> : Dictionary<TKey, TValue> { }

  // Base of the components that live in a [CreateDerived] field of another component.
  public abstract class ComponentMonoBehaviour : MonoBehaviour { }
}
