// Stand-in for the Unity engine's script attributes (serialization and editor hints); the stand-in only reads SerializeField and RequireComponent.
using System;

namespace UnityEngine {
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class SerializeField : Attribute { }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public sealed class HideInInspector : Attribute { }

  /// <summary>
  /// Unlike Unity's PropertyAttribute, this one has no order property for ordering several drawers
  /// on one field.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
  public abstract class PropertyAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
  public class HeaderAttribute : PropertyAttribute {
    public readonly string header;
    public HeaderAttribute(string header) { this.header = header; }
  }

  public sealed class RangeAttribute : PropertyAttribute {
    public readonly float min, max;
    public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
  }

  public class TooltipAttribute : PropertyAttribute {
    public readonly string tooltip;
    public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
  }

  [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
  public class SpaceAttribute : PropertyAttribute {
    public readonly float height;
    public SpaceAttribute() { height = 8; }
    public SpaceAttribute(float height) { this.height = height; }
  }

  public sealed class TextAreaAttribute : PropertyAttribute {
    public readonly int minLines, maxLines;
    public TextAreaAttribute() : this(3, 3) { }
    public TextAreaAttribute(int minLines, int maxLines) { this.minLines = minLines; this.maxLines = maxLines; }
  }

  public sealed class MultilineAttribute : PropertyAttribute {
    public readonly int lines;
    public MultilineAttribute() : this(3) { }
    public MultilineAttribute(int lines) { this.lines = lines; }
  }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class RequireComponent : Attribute {
    public Type m_Type0, m_Type1, m_Type2;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
    public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) {
      m_Type2 = requiredComponent3;
    }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ExecuteInEditMode : Attribute { }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class DisallowMultipleComponent : Attribute { }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class SelectionBaseAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class CreateAssetMenuAttribute : Attribute {
    public string menuName { get; set; }
    public string fileName { get; set; }
    public int order { get; set; }
  }

  /// <summary>
  /// Only the one-name constructor is here; Unity's ContextMenu also takes a validate flag and a
  /// priority.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
  public sealed class ContextMenu : Attribute {
    public readonly string menuItem;
    public ContextMenu(string itemName) { menuItem = itemName; }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class AddComponentMenu : Attribute {
    public readonly string componentMenu;
    public readonly int componentOrder;
    public AddComponentMenu(string menuName) { componentMenu = menuName; }
    public AddComponentMenu(string menuName, int order) : this(menuName) { componentOrder = order; }
  }
}

namespace UnityEngine.Serialization {
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
  public class FormerlySerializedAsAttribute : Attribute {
    public string oldName { get; }
    public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
  }
}
