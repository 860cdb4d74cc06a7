// Stand-in for Unity's Component and Behaviour: shortcuts to the GameObject, enabled with OnEnable/OnDisable.
using System;
namespace UnityEngine {
public class Component : Object {
	internal GameObject go;
	internal bool awoken, started;
	public GameObject gameObject => go;
	public Transform transform => go?.transform;
	public AudioSource audio => go?.audio;
	public Collider collider => go?.collider;
	public Camera camera => go?.camera;
	public Renderer renderer => go?.renderer;
	public ParticleEmitter particleEmitter => go?.particleEmitter;
	public GUITexture guiTexture => go?.guiTexture;
	public bool active { get => go.active; set => go.active = value; }
	public string tag { get => go.tag; set => go.tag = value; }
	public bool CompareTag(string t) => go.tag == t;
	public Component GetComponent(Type type) => go.GetComponent(type);
	public T GetComponent<T>() where T : Component => go.GetComponent<T>();
	public T[] GetComponents<T>() where T : Component => go.GetComponents<T>();
	public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => go.GetComponentsInChildren<T>(includeInactive);
	public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
	public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
	public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, value, options);
	internal virtual bool isEnabled => true;
}
public class Behaviour : Component {
	bool _enabled = true;
	internal override bool isEnabled => _enabled;
	public bool enabled {
		get => _enabled;
		set {
			if (_enabled == value) return;
			_enabled = value;
			if (awoken && !destroyed && go.live && go.active) Engine.Message(this, value ? "OnEnable" : "OnDisable");
		}
	}
}
public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
