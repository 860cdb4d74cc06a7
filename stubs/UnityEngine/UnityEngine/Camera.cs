// Stand-in for Unity's Camera: orthographic only, looking along +z; screen is Screen.width x Screen.height.
using System.Linq;
namespace UnityEngine {
public class Camera : Behaviour {
	public float orthographicSize { get; set; } = 5;
	public float aspect => (float)Screen.width / Screen.height;
	public int cullingMask { get; set; } = -1;
	public float depth { get; set; }
	public float nearClipPlane { get; } = 0.3f;
	public float farClipPlane { get; } = 1000;
	public static Camera[] allCameras => Engine.live.Where(g => g._active).SelectMany(g => g.comps).OfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray();
	/// <summary>
	/// Falls back to the first enabled camera when none is tagged MainCamera, unlike Unity, which
	/// then returns null.
	/// </summary>
	public static Camera main { get { var all = Engine.live.Where(g => g._active).SelectMany(g => g.comps).OfType<Camera>().Where(c => c.enabled).ToArray(); return all.FirstOrDefault(c => c.go.tag == "MainCamera") ?? all.FirstOrDefault(); } }
	public Vector3 ScreenToWorldPoint(Vector3 p) {
		var c = transform.position;
		return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
	}
	public Vector3 WorldToScreenPoint(Vector3 w) {
		var c = transform.position;
		return new Vector3(((w.x - c.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width, ((w.y - c.y) / orthographicSize + 1) / 2 * Screen.height, w.z - c.z);
	}
	public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward);
}
}
