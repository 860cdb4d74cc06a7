// Stand-in for Unity's Input and KeyCode: mouse and keys as the host sets them; Down/Up are the edges between frames.
using System.Collections.Generic;
namespace UnityEngine {
public enum KeyCode {
	Return = 13, Escape = 27, Space = 32,
	Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
	A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	UpArrow = 273, DownArrow, RightArrow, LeftArrow
}
public static class Input {
	static bool held, wasHeld, down, up;
	static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
	public static Vector3 mousePosition { get; private set; }
	public static void SetMouse(bool held, Vector3 screenPosition) { Input.held = held; mousePosition = screenPosition; }
	public static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }
	internal static void NextFrame() {
		down = held && !wasHeld; up = !held && wasHeld; wasHeld = held;
		keysDown.Clear();
		foreach (var k in keys) if (!prevKeys.Contains(k)) keysDown.Add(k);
		prevKeys.Clear(); prevKeys.UnionWith(keys);
	}
	/// <summary>
	/// Only button 0 is modelled, so any other index gives false in this stub, while Unity also
	/// reports the right (1) and middle (2) buttons.
	/// </summary>
	public static bool GetMouseButton(int button) => button == 0 && held;
	public static bool GetMouseButtonDown(int button) => button == 0 && down;
	public static bool GetMouseButtonUp(int button) => button == 0 && up;
	public static bool GetKey(KeyCode key) => keys.Contains(key);
	public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
}
}
