// Stand-in for the engine's script attributes (not the engine): markers for the editor, read by nothing here.
using System;
namespace UnityEngine
{
    /// <summary>
    /// Header, Range, Space, Tooltip and Multiline derive straight from Attribute here, whereas the
    /// engine's versions derive from PropertyAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public readonly float height; public SpaceAttribute(float height = 8) { this.height = height; } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field)]
    public class MultilineAttribute : Attribute { public readonly int lines; public MultilineAttribute(int lines = 3) { this.lines = lines; } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ContextMenuAttribute : Attribute { public readonly string menuItem; public ContextMenuAttribute(string itemName) { menuItem = itemName; } }
    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenuAttribute : Attribute { public readonly string componentMenu; public AddComponentMenuAttribute(string menuName) { componentMenu = menuName; } }
    /// <summary>
    /// Takes only one required type here, whereas the engine's attribute also has constructors for
    /// two and three types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponentAttribute : Attribute { public readonly Type m_Type0; public RequireComponentAttribute(Type requiredComponent) { m_Type0 = requiredComponent; } }
    public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
}
