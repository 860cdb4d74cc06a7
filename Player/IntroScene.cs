// The "Intro" scene: camera, logo, three loading dots, the rating badge and the AppController with its music.
using UnityEngine;

static class IntroScene
{
	public static void Build()
	{
		B.Cam("Main Camera", null, 30, -1, 0, -50).gameObject.tag = "MainCamera";
		AddAppController();

		var root = B.Go("IntroSceneController", null);
		B.Sprite("logo", root, 0, 4, "intro_logo", 10);
		var intro = root.Add<IntroSceneController>();
		intro.mediaRating = B.Sprite("mediaRating", root, -38, 22, "media_rating").gameObject;
		intro.loading = new GameObject[3];
		for (int i = 0; i < 3; i++)
			intro.loading[i] = B.Sprite("loading" + (i + 1), root, -4 + 4 * i, -20, "loading_dot").gameObject;
	}

	// It keeps itself across scenes; the Puzzle scene adds one only when it is the first scene.
	public static void AddAppController()
	{
		var g = new GameObject("AppController");
		var music = g.Add<AudioSource>();
		music.clip = B.Clip("bgm");
		music.loop = true;
		music.Play();
		g.Add<AppController>();
	}
}
