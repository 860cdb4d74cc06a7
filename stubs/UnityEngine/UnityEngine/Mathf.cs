// Stand-in for Unity's Mathf and Random: float helpers over System.Math, and a random source.
using System;
namespace UnityEngine {
public static class Mathf {
	public const float Infinity = float.PositiveInfinity;
	public static float Abs(float f) => Math.Abs(f);
	public static int Abs(int v) => Math.Abs(v);
	public static float Min(float a, float b) => a < b ? a : b;
	public static int Min(int a, int b) => a < b ? a : b;
	public static float Max(float a, float b) => a > b ? a : b;
	public static int Max(int a, int b) => a > b ? a : b;
	public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
	public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
	public static float Clamp01(float v) => Clamp(v, 0, 1);
	public static float Round(float f) => (float)Math.Round(f);
	public static float Floor(float f) => (float)Math.Floor(f);
	public static float Ceil(float f) => (float)Math.Ceiling(f);
}
public static class Random {
	static System.Random rnd = new System.Random();
	public static int Range(int min, int max) => max <= min ? min : rnd.Next(min, max);
}
}
