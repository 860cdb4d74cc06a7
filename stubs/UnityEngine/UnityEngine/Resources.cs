// Stand-in for Unity's Resources: registered prefabs and assets, text assets from Resources/ beside the program, blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace UnityEngine {
public static class Resources {
	static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
	internal static bool IsLoaded(Object o) => cache.ContainsValue(o) || Engine.assets.ContainsValue(o);
	public static Object Load(string path) {
		if (Engine.assets.TryGetValue(path, out var a)) return a;
		if (Engine.prefabs.TryGetValue(path, out var f)) {
			var g = Engine.Build(true, f);
			g.factory = f;
			return Engine.assets[path] = g;
		}
		if (cache.TryGetValue(path, out a)) return a;
		var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
		var file = Directory.Exists(dir) ? Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories).FirstOrDefault(f => new[] { ".xml", ".txt", ".bytes", ".json" }
			.Any(e => string.Equals(f.Substring(dir.Length + 1).Replace('\\', '/'), path + e, StringComparison.OrdinalIgnoreCase))) : null;
		return file == null ? null : cache[path] = new TextAsset { name = Path.GetFileName(path), data = File.ReadAllBytes(file) };
	}
	public static Object Load(string path, Type systemTypeInstance) {
		var o = Load(path);
		if (systemTypeInstance.IsInstanceOfType(o)) return o;
		if (o is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance)) { var c = g.GetComponent(systemTypeInstance); if (c != null) return c; }
		if (o != null || !typeof(Object).IsAssignableFrom(systemTypeInstance)) return null;
		var key = path + "|" + systemTypeInstance.FullName;
		if (cache.TryGetValue(key, out o)) return o;
		var name = Path.GetFileName(path);
		if (typeof(Component).IsAssignableFrom(systemTypeInstance))
			o = Engine.Build(true, () => new GameObject(name)).AddComponent(systemTypeInstance);
		else if (systemTypeInstance == typeof(GameObject)) o = Engine.Build(true, () => new GameObject(name));
		else {
			o = (Object)Activator.CreateInstance(systemTypeInstance == typeof(Texture) ? typeof(Texture2D) : systemTypeInstance, true);
			o.name = name;
		}
		return cache[key] = o;
	}
	/// <summary>
	/// Only entries already in Engine.assets are searched, by key prefix, so text files under
	/// Resources/ and prefabs not yet loaded are left out, whereas Unity loads every asset in the
	/// folder.
	/// </summary>
	public static Object[] LoadAll(string path, Type systemTypeInstance) =>
		Engine.assets.Where(kv => kv.Key.StartsWith(path) && systemTypeInstance.IsInstanceOfType(kv.Value)).Select(kv => kv.Value).ToArray();
}
}
