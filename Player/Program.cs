// The start: registers the scenes and prefabs, loads the first scene ("Intro" or args[0]) and plays the
// commands read from standard input, one a line (see README.md, "Start").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the game headless: it steps frames through Engine, feeds mouse and key states into Input,
/// and prints what is on screen.
/// </summary>
static class Program
{
	const int After = 3;	// frames stepped after each command

	static void Main(string[] args)
	{
		// The invariant culture makes float.Parse and the printed numbers use "." whatever the
		// machine's locale, so "wait 1.5" always parses.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Prefabs.Register();
		Engine.RegisterScene("Intro", IntroScene.Build);
		Engine.RegisterScene("Puzzle", PuzzleScene.Build);
		Engine.RegisterScene("TestScoreoidAPI", () => new GameObject("TestScoreoidAPI").Add<TestScoreoidAPI>());
		Engine.RegisterScene("PlatformExample", PlatformExample.Build);

		Engine.LoadLevelNow(args.Length > 0 ? args[0] : "Intro");
		// Five frames let the first scene start up before any command runs.
		Frames(5);
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and "#" lines are skipped without being echoed.
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (line == "quit") break;
			// A failing command prints ERROR and the loop goes on; the frames after it are still
			// stepped.
			try { Run(line); }
			catch (Exception e) { Console.WriteLine("ERROR: " + e.Message); }
			Frames(After);
		}
		// As the player does on exit.
		foreach (var g in Object.FindObjectsOfType(typeof(GameObject)))
			((GameObject)g).SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
		Console.Out.Flush();
	}

	static void Frames(int n)
	{
		// Stops early once a quit is requested, so no frame runs after it.
		for (int i = 0; i < n && !Engine.quitRequested; i++) Engine.Step();
	}

	static void Run(string line)
	{
		int sp = line.IndexOf(' ');
		// The first word is the command and the trimmed remainder its argument: "drag a b" gives
		// cmd "drag", rest "a b" and words ["a", "b"].
		string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
		var words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (cmd)
		{
			case "tap":
				// Two words starting with a number are a pixel point, so "tap 10 20" taps (10,
				// 20). Anything else is one name, so "tap 3" looks up an object or a stage
				// numbered 3.
				var p = words.Length == 2 && IsNumber(words[0]) ? Pixels(words, 0) : Where(rest);
				Mouse(true, p);
				Mouse(false, p);
				break;
			case "drag":
				Vector3 a, b;
				if (words.Length == 4) { a = Pixels(words, 0); b = Pixels(words, 2); }
				else if (words.Length == 2) { a = Where(words[0]); b = Where(words[1]); }
				else throw new Exception("drag NAME NAME or drag X1 Y1 X2 Y2");
				Mouse(true, a);
				// Press at a, six held moves at 1/6 to 6/6 of the way, then release at b: eight
				// frames in all.
				for (int i = 1; i <= 6; i++) Mouse(true, Vector3.Lerp(a, b, i / 6f));
				Mouse(false, b);
				break;
			case "key":
				// Key names are matched ignoring case, so "key escape" works. The key is held for
				// one frame and released on the next.
				var key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
				Input.SetKey(key, true);
				Engine.Step();
				Input.SetKey(key, false);
				Engine.Step();
				break;
			case "answer":
				if (!NativeDialog.Answer(rest)) Console.WriteLine("(no open dialog has that answer)");
				break;
			case "wait":
				// Seconds are counted at 30 frames each and rounded: "wait 1.5" steps 45 frames.
				Frames((int)Math.Round(float.Parse(rest) * 30));
				break;
			case "screen":
				Screen();
				break;
			default:
				Console.WriteLine("unknown command; use tap, drag, key, answer, wait, screen or quit");
				break;
		}
	}

	static bool IsNumber(string s) => float.TryParse(s, out _);
	static Vector3 Pixels(string[] w, int i) => new Vector3(float.Parse(w[i]), float.Parse(w[i + 1]), 0);

	static void Mouse(bool held, Vector3 p)
	{
		Input.SetMouse(held, p);
		Engine.Step();
	}

	static bool Active(GameObject g)
	{
		// Any inactive ancestor makes the object count as inactive.
		for (var t = g.transform; t != null; t = t.parent) if (!t.gameObject.active) return false;
		return true;
	}

	// The enabled camera that draws the layer, the nearest to the viewer (highest depth) first.
	static Camera CameraFor(int layer) => Camera.allCameras.Reverse().FirstOrDefault(c => (c.cullingMask & (1 << layer)) != 0);

	/// <summary>
	/// The screen is taken as 960 x 640 pixels.
	/// </summary>
	static bool OnScreen(Vector3 s) => s.x >= 0 && s.x <= 960 && s.y >= 0 && s.y <= 640;

	// The screen point over a named active object: its collider's centre (else its position) through its camera.
	// A name may be a path "row/child"; a city item also answers to its city name, a stage item to its number.
	static Vector3 Where(string name)
	{
		// A collider scores 2 and being on screen scores 1, so a visible button (3) beats a
		// same-named object off screen; on a tie the first one found stays.
		GameObject best = null;
		int bestScore = -1;
		string[] path = name.Split(new[] { '/' }, 2);
		foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
		{
			var g = t.gameObject;
			if (!Matches(g, path[0])) continue;
			// Split at the first slash only, so "row/a/b" looks for "a/b" under row through
			// Transform.Find.
			if (path.Length > 1) { var c = t.Find(path[1]); if (c == null) continue; g = c.gameObject; }
			if (!Active(g)) continue;
			var cam = CameraFor(g.layer);
			int score = (g.collider != null ? 2 : 0) + (cam != null && OnScreen(cam.WorldToScreenPoint(g.transform.position)) ? 1 : 0);
			if (score > bestScore) { best = g; bestScore = score; }
		}
		if (best == null) throw new Exception("no active object named " + name);
		var box = best.collider as BoxCollider;
		// The box centre is scaled by the object's world scale, so the tap lands on the collider's
		// middle rather than the pivot.
		var world = box == null ? best.transform.position : best.transform.position + Vector3.Scale(box.center, best.transform.lossyScale);
		// When no camera draws the layer, the main camera is used.
		var camera = CameraFor(best.layer) ?? Camera.main;
		var s = camera.WorldToScreenPoint(world);
		return new Vector3(Mathf.Round(s.x), Mathf.Round(s.y), 0);
	}

	static bool Matches(GameObject g, string name)
	{
		if (g.name == name) return true;
		var city = g.GetComponent<CityItem>();
		if (city != null && city.userData != null && string.Equals(city.userData.name, name, StringComparison.OrdinalIgnoreCase)) return true;
		var stage = g.GetComponent<StageItem>();
		int n;
		// A name matches a stage only when it parses as an integer equal to the stage's number.
		return stage != null && stage.userData != null && int.TryParse(name, out n) && stage.userData.number == n;
	}

	// Every visible sprite, GUITexture and text: active, scaled, not transparent, drawn by an enabled camera, on screen.
	static void Screen()
	{
		var lines = new List<(float y, float x, string text)>();
		foreach (Component c in Object.FindObjectsOfType(typeof(Component)))
		{
			string kind, value;
			Color color;
			// The first matching type decides the kind; a component of none of these types is
			// skipped.
			if (c is tk2dBaseSprite ts) { kind = "sprite"; value = ts.spriteName; color = ts.color; }
			else if (c is tk2dTextMesh tt) { kind = "text"; value = tt.text; color = tt.color; }
			else if (c is UISprite us) { kind = "sprite"; value = us.spriteName; color = us.color; }
			else if (c is UILabel ul) { kind = "text"; value = ul.text; color = ul.color; }
			else if (c is UISysFontLabel uf) { kind = "text"; value = uf.text; color = uf.color; }
			else if (c is GUITexture gt && gt.enabled && gt.texture != null) { kind = "texture"; value = gt.texture.name; color = gt.color; }
			else continue;
			var g = c.gameObject;
			var scale = g.transform.lossyScale;
			// Empty values, inactive or zero-scale objects and near-transparent colours are left
			// out.
			if (string.IsNullOrEmpty(value) || !Active(g) || scale.x == 0 || scale.y == 0 || color.a < 0.01f) continue;
			if (g.renderer != null && !g.renderer.enabled) continue;
			var cam = CameraFor(g.layer);
			if (cam == null) continue;
			// A GUITexture's position is in viewport units (0 to 1 across the screen).
			var s = c is GUITexture ? Vector3.Scale(g.transform.position, new Vector3(960, 640, 1)) : cam.WorldToScreenPoint(g.transform.position);
			if (!OnScreen(s)) continue;
			lines.Add((Mathf.Round(s.y), Mathf.Round(s.x), string.Format("  {0} {1} \"{2}\" ({3},{4})", g.name, kind, value, Mathf.Round(s.x), Mathf.Round(s.y))));
		}
		// Printed top to bottom (higher y first), then left to right.
		foreach (var l in lines.OrderByDescending(l => l.y).ThenBy(l => l.x)) Console.WriteLine(l.text);
	}
}
