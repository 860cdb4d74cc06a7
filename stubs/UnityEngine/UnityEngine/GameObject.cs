// Stand-in for Unity's GameObject: own active flag (Unity 3.x), tag, layer, components and SendMessage by reflection.
using System;
using System.Collections.Generic;
namespace UnityEngine {
public sealed class GameObject : Object {
	internal readonly List<Component> comps = new List<Component>();
	internal bool keep, dormant, _active = true;
	internal Func<GameObject> factory;
	internal bool live => !dormant && !destroyed;
	public GameObject(string name, params Type[] components) {
		this.name = name;
		dormant = Engine.dormantMode;
		transform = new Transform { go = this };
		comps.Add(transform);
		if (!dormant) Engine.live.Add(this);
		foreach (var t in components) AddComponent(t);
	}
	public Transform transform { get; }
	public GameObject gameObject => this;
	public string tag { get; set; } = "Untagged";
	public int layer { get; set; }
	public bool active { get => _active; set => Engine.SetActive(this, value); }
	public void SetActiveRecursively(bool state) { active = state; foreach (var c in transform.children.ToArray()) c.go.SetActiveRecursively(state); }
	public AudioSource audio => GetComponent<AudioSource>();
	public Collider collider => GetComponent<Collider>();
	public Camera camera => GetComponent<Camera>();
	public Renderer renderer => GetComponent<Renderer>();
	public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();

	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
	public Component AddComponent(string className) {
		var t = Engine.FindType(className);
		if (t == null) { Debug.LogError("AddComponent: class '" + className + "' not found"); return null; }
		return AddComponent(t);
	}
	public Component AddComponent(Type type) {
		if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform)) { Debug.LogError("AddComponent: cannot add " + type); return null; }
		// Only the first type of each RequireComponent is added here; Unity also adds m_Type1 and
		// m_Type2.
		foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
		var c = (Component)Activator.CreateInstance(type);
		c.go = this;
		comps.Add(c);
		Engine.Added(c);
		return c;
	}
	public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
	public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
	public T[] GetComponents<T>() where T : Component => comps.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray();
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
		var r = new List<T>();
		Collect(this, includeInactive, r);
		return r.ToArray();
	}
	static void Collect<T>(GameObject g, bool inactive, List<T> r) where T : Component {
		if (inactive || g.active) foreach (var c in g.comps) if (c is T t) r.Add(t);
		foreach (var ch in g.transform.children) Collect(ch.go, inactive, r);
	}

	public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
		if (!live || !_active) return;
		bool any = false;
		foreach (var c in comps.ToArray()) {
			if (!(c is MonoBehaviour) || c.destroyed) continue;
			var m = Engine.FindMethod(c.GetType(), methodName);
			if (m != null) { any = true; Engine.Call(c, m, value); }
		}
		if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
	}
	public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

	public static GameObject Find(string name) {
		if (name.Contains("/")) {
			var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (var g in Engine.live) if (g._active && g.transform.parent == null && g.name == parts[0]) { var t = g.transform.Find(parts[1]); if (t != null) return t.go; }
			return null;
		}
		return Engine.live.Find(g => g._active && g.name == name);
	}
}
}
