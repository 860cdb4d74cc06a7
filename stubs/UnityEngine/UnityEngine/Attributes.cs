// Stand-in for Unity's attributes (RequireComponent, ExecuteInEditMode, SerializeField, HideInInspector, AddComponentMenu) and the Event type.
using System;
namespace UnityEngine {
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public sealed class RequireComponent : Attribute {
	public Type m_Type0, m_Type1;
	public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
}
public sealed class ExecuteInEditMode : Attribute { }
[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
public sealed class Event { public static Event current => null; }
}
