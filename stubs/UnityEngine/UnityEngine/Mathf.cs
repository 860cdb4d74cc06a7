// Stand-in for Unity's Mathf and Random: float helpers over System.Math, and a seeded random source.
using System;
namespace UnityEngine {
public static class Mathf {
	public const float PI = (float)Math.PI, Infinity = float.PositiveInfinity, NegativeInfinity = float.NegativeInfinity, Epsilon = float.Epsilon, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
	public static float Abs(float f) => Math.Abs(f);
	public static int Abs(int v) => Math.Abs(v);
	public static float Min(float a, float b) => a < b ? a : b;
	public static int Min(int a, int b) => a < b ? a : b;
	public static float Max(float a, float b) => a > b ? a : b;
	public static int Max(int a, int b) => a > b ? a : b;
	public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
	public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
	public static float Clamp01(float v) => Clamp(v, 0, 1);
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	public static float Round(float f) => (float)Math.Round(f);
	public static int RoundToInt(float f) => (int)Math.Round(f);
	public static float Floor(float f) => (float)Math.Floor(f);
	public static int FloorToInt(float f) => (int)Math.Floor(f);
	public static float Ceil(float f) => (float)Math.Ceiling(f);
	public static int CeilToInt(float f) => (int)Math.Ceiling(f);
	public static float Sqrt(float f) => (float)Math.Sqrt(f);
	public static float Pow(float f, float p) => (float)Math.Pow(f, p);
	public static float Sin(float f) => (float)Math.Sin(f);
	public static float Cos(float f) => (float)Math.Cos(f);
	public static float Sign(float f) => f >= 0 ? 1 : -1;
	public static float Repeat(float t, float len) => t - Floor(t / len) * len;
	public static float PingPong(float t, float len) { t = Repeat(t, len * 2); return len - Abs(t - len); }
	public static float MoveTowards(float c, float t, float d) => Abs(t - c) <= d ? t : c + Sign(t - c) * d;
	public static float SmoothStep(float a, float b, float t) { t = Clamp01(t); t = t * t * (3 - 2 * t); return a + (b - a) * t; }
	public static bool Approximately(float a, float b) => Abs(a - b) < Max(1e-6f * Max(Abs(a), Abs(b)), Epsilon * 8);
}
public static class Random {
	static System.Random rnd = new System.Random();
	public static int seed { set => rnd = new System.Random(value); }
	public static int Range(int min, int max) => max <= min ? min : rnd.Next(min, max);
	public static float Range(float min, float max) => min + (float)rnd.NextDouble() * (max - min);
	public static float value => (float)rnd.NextDouble();
}
}
