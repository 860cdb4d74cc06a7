// Stand-in for Unity's Time: a fixed step of 1/30 s per Engine.Step().
namespace UnityEngine {
public static class Time {
	public static float time { get; internal set; }
	public static float timeScale { get; set; } = 1;
	public static float deltaTime => timeScale / 30f;
	public static float smoothDeltaTime => deltaTime;
	public static float fixedDeltaTime => 1 / 30f;
	// Unscaled frame time, not the wall clock, so that runs are repeatable.
	public static float realtimeSinceStartup => frameCount / 30f;
	public static int frameCount { get; internal set; }
}
}
