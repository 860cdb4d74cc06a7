// Stand-in for Unity's attributes (RequireComponent, ExecuteInEditMode) and the Event type.
using System;
namespace UnityEngine {
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public sealed class RequireComponent : Attribute {
	public Type m_Type0;
	public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
}
public sealed class ExecuteInEditMode : Attribute { }
public sealed class Event { }
}
