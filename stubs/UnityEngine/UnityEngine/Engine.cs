// Stand-in for the Unity player loop: the host API (scenes, prefabs, assets, Step) and the life cycle of components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace UnityEngine {
public static class Engine {
	public static bool quitRequested;
	internal static readonly List<GameObject> live = new List<GameObject>();
	internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
	internal static readonly List<Invocation> invokes = new List<Invocation>();
	internal static bool dormantMode;
	internal static string pendingLevel;
	static int depth;
	static readonly List<Component> pending = new List<Component>();
	static readonly List<Object> destroyQueue = new List<Object>();
	static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
	// Resources paths are case-insensitive, as in Unity.
	internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
	internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
	internal class Invocation { public MonoBehaviour owner; public string name; public float at, rate; public bool dead; }

	public static void RegisterScene(string name, Action build) => scenes[name] = build;
	public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; assets.Remove(path); }

	public static void LoadLevelNow(string name) {
		if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it is not registered"); return; }
		foreach (var g in live.ToArray()) if (g.transform.parent == null && !g.keep) DestroyNow(g);
		Build(false, () => { build(); return 0; });
	}

	public static void Step() {
		Time.frameCount++;
		Time.time += Time.deltaTime;
		Input.NextFrame();
		var all = live.SelectMany(g => g.comps).OfType<MonoBehaviour>().ToArray();
		foreach (var c in all)
			if (Runs(c) && !c.started) { c.started = true; if (Message(c, "Start") is IEnumerator e) StartCoroutine(c, e); }
		foreach (var c in all) if (Runs(c) && c.started) Message(c, "Update");
		foreach (var i in invokes.ToArray()) {
			if (i.dead || i.owner.destroyed) { i.dead = true; continue; }
			if (Time.time < i.at - 1e-4f) continue;
			if (i.rate > 0) i.at += i.rate; else i.dead = true;
			var m = FindMethod(i.owner.GetType(), i.name);
			if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
			else Call(i.owner, m, null);
		}
		invokes.RemoveAll(i => i.dead);
		foreach (var co in coroutines.ToArray()) {
			if (co.done) continue;
			if (co.owner.destroyed || !co.owner.go.active) { co.done = true; continue; }
			if (Time.frameCount <= co.waitFrame) continue;
			if (co.wait is WaitForSeconds w && Time.time < co.waitStart + w.seconds - 1e-4f) continue;
			if (co.wait is Coroutine other && !other.done) continue;
			Advance(co);
		}
		coroutines.RemoveAll(co => co.done);
		foreach (var c in all) if (Runs(c) && c.started) Message(c, "LateUpdate");
		while (destroyQueue.Count > 0) { var q = destroyQueue.ToArray(); destroyQueue.Clear(); foreach (var o in q) DestroyNow(o); }
		if (pendingLevel != null) { var n = pendingLevel; pendingLevel = null; LoadLevelNow(n); }
	}
	static bool Runs(Component c) => !c.destroyed && c.awoken && c.isEnabled && c.go.live && c.go._active;

	// Building: Awake/OnEnable of the components made inside wait until the outermost build returns.
	internal static T Build<T>(bool dormant, Func<T> f) {
		bool old = dormantMode;
		dormantMode |= dormant;
		depth++;
		try { return f(); }
		finally {
			depth--;
			dormantMode = old;
			if (depth == 0) { var p = pending.ToArray(); pending.Clear(); foreach (var c in p) if (!c.destroyed && c.go.live && c.go._active) Wake(c); }
		}
	}
	internal static void Added(Component c) {
		if (!c.go.live) return;
		if (depth > 0) pending.Add(c); else if (c.go._active) Wake(c);
	}
	static void Wake(Component c) {
		if (c.awoken) return;
		c.awoken = true;
		Message(c, "Awake");
		if (!c.destroyed && c.go._active && c.isEnabled) Message(c, "OnEnable");
	}
	internal static void SetActive(GameObject g, bool value) {
		if (g._active == value) return;
		g._active = value;
		if (!g.live) return;
		foreach (var c in g.comps.ToArray()) {
			if (c.destroyed || g._active != value) continue;
			if (!c.awoken) { if (value) { if (depth > 0) pending.Add(c); else Wake(c); } }
			else if (c.isEnabled) Message(c, value ? "OnEnable" : "OnDisable");
			if (!value && c is MonoBehaviour mb) StopCoroutines(mb);
		}
	}

	internal static bool DestroyQueued(Object o) => destroyQueue.Contains(o);
	internal static void QueueDestroy(Object o) { if (o && !IsAsset(o) && !destroyQueue.Contains(o)) destroyQueue.Add(o); }
	static bool IsAsset(Object o) {
		if (!((o as GameObject ?? (o as Component)?.go)?.dormant ?? Resources.IsLoaded(o))) return false;
		Debug.LogError("Destroying assets is not permitted to avoid data loss.");
		return true;
	}
	internal static void DestroyNow(Object o) {
		if (!o || IsAsset(o)) return;
		if (o is GameObject g) {
			foreach (var ch in g.transform.children.ToArray()) DestroyNow(ch.go);
			foreach (var c in g.comps.ToArray()) TearDown(c);
			g.destroyed = true;
			live.Remove(g);
			g.transform.parent?.children.Remove(g.transform);
		} else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
		else if (o is Component c) { TearDown(c); c.go.comps.Remove(c); }
		else o.destroyed = true;
	}
	static void TearDown(Component c) {
		if (c.awoken && c.go.live && c.go._active && c.isEnabled) Message(c, "OnDisable");
		if (c.awoken && c.go.live) Message(c, "OnDestroy");
		c.destroyed = true;
		if (c is MonoBehaviour mb) StopCoroutines(mb);
	}

	internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name = null) {
		if (routine == null) return null;
		if (!mb.go.live || !mb.go._active) { Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!"); return null; }
		var co = new Coroutine { owner = mb, routine = routine, name = name };
		coroutines.Add(co);
		Advance(co);
		return co;
	}
	static void Advance(Coroutine co) {
		bool more;
		try { more = co.routine.MoveNext(); } catch (Exception e) { more = false; LogException(e); }
		if (!more) {
			co.done = true;
			// A coroutine waiting on this one goes on in the same frame, as in Unity.
			foreach (var w in coroutines.ToArray()) if (w.wait == co && !w.done) Advance(w);
			return;
		}
		co.wait = co.routine.Current;
		co.waitStart = Time.time;
		co.waitFrame = Time.frameCount;
	}
	// All of the behaviour's coroutines, or those started by the given name.
	internal static void StopCoroutines(MonoBehaviour mb, string name = null) { foreach (var c in coroutines) if (c.owner == (object)mb && (name == null || c.name == name)) c.done = true; }

	internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot) {
		if (!original) throw new ArgumentException("The thing you want to instantiate is null.");
		var src = original as GameObject ?? (original as Component)?.go;
		if (src == null) return original.CloneAsset();
		// When this runs inside an outer build, the clone's Awake and OnEnable wait for that outer
		// build to end, so the caller gets it unawoken; Unity wakes the clone before Instantiate
		// returns.
		var r = Build(false, () => {
			// An original with a factory is rebuilt by calling that factory rather than copied, so
			// changes made to the original at run time do not carry over; Unity copies the
			// original's current state.
			var g = src.factory != null ? src.factory() : Clone(src);
			g.name = src.name + "(Clone)";
			if (pos != null) g.transform.position = pos.Value;
			if (rot != null) g.transform.localRotation = rot.Value;
			return g;
		});
		return original is Component ? r.GetComponent(original.GetType()) : r;
	}
	static GameObject Clone(GameObject src) {
		var map = new Dictionary<Object, Object>();
		var r = CloneTree(src, null, map);
		foreach (var kv in map) if (kv.Key is Component a && !(a is Transform)) CopyFields(a, (Component)kv.Value, map);
		return r;
	}
	static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map) {
		var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, _active = s._active };
		map[s] = g; map[s.transform] = g.transform;
		var t = g.transform;
		t.parent = parent;
		t.localPosition = s.transform.localPosition; t.localScale = s.transform.localScale; t.localRotation = s.transform.localRotation;
		foreach (var c in s.comps) if (!(c is Transform)) {
			var n = (Component)Activator.CreateInstance(c.GetType());
			n.go = g; g.comps.Add(n); map[c] = n;
		}
		foreach (var ch in s.transform.children) CloneTree(ch.go, t, map);
		foreach (var c in g.comps) if (!(c is Transform)) Added(c);
		return g;
	}
	static void CopyFields(Component a, Component b, Dictionary<Object, Object> map) {
		if (a is Behaviour ba) ((Behaviour)b).enabled = ba.enabled;
		for (var t = a.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				var v = f.GetValue(a);
				if (v is Object o && map.TryGetValue(o, out var m)) v = m;
				else if (v is Array arr && !f.FieldType.GetElementType().IsValueType) {
					var na = (Array)arr.Clone();
					for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object e && map.TryGetValue(e, out var me)) na.SetValue(me, i);
					v = na;
				}
				f.SetValue(b, v);
			}
	}

	static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
	internal static MethodInfo FindMethod(Type type, string name) {
		if (methods.TryGetValue((type, name), out var m)) return m;
		for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
		return methods[(type, name)] = m;
	}
	internal static object Message(Component c, string name) { var m = FindMethod(c.GetType(), name); return m == null ? null : Call(c, m, null); }
	internal static object Call(Component c, MethodInfo m, object value) {
		var ps = m.GetParameters();
		try { return m.Invoke(c, ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) }); }
		catch (TargetInvocationException e) { LogException(e.InnerException); }
		catch (ArgumentException e) { LogException(e); }
		return null;
	}
	static void LogException(Exception e) {
		var at = (e.StackTrace ?? "").Split('\n')[0].Trim();
		Debug.LogError(e.GetType().Name + ": " + e.Message + " " + at);
	}
	static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
	internal static Type FindType(string name) {
		if (types.TryGetValue(name, out var t)) return t;
		var all = AppDomain.CurrentDomain.GetAssemblies();
		t = all.Select(a => a.GetType(name)).FirstOrDefault(x => x != null);
		foreach (var a in all) {
			if (t != null) break;
			try { t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x)); } catch (ReflectionTypeLoadException) { }
		}
		return types[name] = t;
	}
}
}
