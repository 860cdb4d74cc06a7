// Stand-in for Unity's Time: a fixed step of 1/30 s per Engine.Step().
namespace UnityEngine {
public static class Time {
	public static float time { get; internal set; }
	public static float timeScale { get; } = 1;
	public static float deltaTime => timeScale / 30f;
	public static int frameCount { get; internal set; }
}
}
