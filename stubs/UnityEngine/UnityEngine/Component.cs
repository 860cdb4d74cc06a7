// Stand-in for Unity's Component and Behaviour: shortcuts to the GameObject, enabled with OnEnable/OnDisable.
namespace UnityEngine {
public class Component : Object {
	internal GameObject go;
	internal bool awoken, started;
	public GameObject gameObject => go;
	public Transform transform => go?.transform;
	public AudioSource audio => go?.audio;
	public Collider collider => go?.collider;
	public Camera camera => go?.camera;
	public bool active { get => go.active; set => go.active = value; }
	public T GetComponent<T>() where T : Component => go.GetComponent<T>();
	public T[] GetComponents<T>() where T : Component => go.GetComponents<T>();
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => go.GetComponentsInChildren<T>(includeInactive);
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
