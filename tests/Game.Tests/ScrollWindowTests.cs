// ScrollWindow2, the scroll control no scene names: a drag moves the window, the release snaps it to a page
// inside its range and tells the target. ScrollWindow, the one the city and stage lists use, does the same
// with its range and pages of the offset's own sign.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("engine")]
	public class ScrollWindowTests
	{
		class Target : MonoBehaviour
		{
			public List<GameObject> ends = new List<GameObject>();
			void OnEnd(GameObject window) { ends.Add(window); }
		}

		// One world unit a pixel: the screen's centre (480, 320) is the origin.
		static float DragAndSettle(Component window, float fromX, float toX)
		{
			return DragAndSettle(window, new Vector3(fromX, 320, 0), new Vector3(toX, 320, 0), new Vector3(toX, 320, 0), null).x;
		}

		// Presses at from, moves to to, lets go at up and, if click is given, clicks there while the snap runs.
		static Vector3 DragAndSettle(Component window, Vector3 from, Vector3 to, Vector3 up, Vector3? click)
		{
			for (int i = 0; i <= 5; i++) { Input.SetMouse(true, Vector3.Lerp(from, to, i / 5f)); Engine.Step(); }
			Input.SetMouse(false, up);
			Engine.Step(); Engine.Step();
			if (click != null) { Input.SetMouse(true, click.Value); Engine.Step(); Input.SetMouse(false, click.Value); }
			for (int i = 0; i < 45; i++) Engine.Step();
			return window.transform.localPosition;
		}

		// A camera and a window object with a box of the given size, starting at start.
		static GameObject Window(out Camera cam, Vector3 size, Vector3 start)
		{
			cam = new GameObject("scrollCamera").AddComponent<Camera>();
			cam.orthographicSize = 320;
			cam.transform.position = new Vector3(0, 0, -10);
			var go = new GameObject("window");
			go.transform.localPosition = start;
			go.AddComponent<BoxCollider>().size = size;
			return go;
		}

		static void Destroy(params GameObject[] objects)
		{
			foreach (var o in objects) Object.Destroy(o);
			Engine.Step();
		}

		[Fact]
		public void ReleaseSnapsToAPageInsideTheRangeAndTellsTheTarget()
		{
			var go = Window(out var cam, new Vector3(960, 200, 0), Vector3.zero);	// a band 200 high across the screen
			var target = new GameObject("scrollTarget").AddComponent<Target>();
			var window = go.AddComponent<ScrollWindow2>();
			window.viewCamera = cam;
			window.cellSize = new Vector2(100, 0);
			window.scrollRange = new Rect(0, 0, 300, 0);
			window.targetObject = target.gameObject;
			window.messageScrollEnd = "OnEnd";
			try
			{
				// 150 to the left, still moving left: on to the next page past the pointer.
				Assert.Equal(-200, DragAndSettle(window, 700, 550), 1);
				Assert.Equal(2, window.GetScrollIndex());
				// Far past the last page: held at page 3.
				Assert.Equal(-300, DragAndSettle(window, 700, 100), 1);
				Assert.Equal(3, window.GetScrollIndex());
				Assert.Equal(new[] { go, go }, target.ends);
				// A click above the band while the snap runs leaves the snap to finish.
				Assert.Equal(-100, DragAndSettle(window, new Vector3(300, 320, 0), new Vector3(450, 320, 0), new Vector3(450, 320, 0), new Vector3(450, 600, 0)).x, 1);
			}
			finally { Destroy(cam.gameObject, target.gameObject, go); }
		}

		[Fact]
		public void VerticalPagesAreHeldToTheRange()
		{
			var go = Window(out var cam, new Vector3(960, 640, 0), Vector3.zero);
			var window = go.AddComponent<ScrollWindow2>();
			window.viewCamera = cam;
			window.cellSize = new Vector2(0, 100);
			window.scrollRange = new Rect(0, 0, 0, 300);
			try
			{
				// Flicked down far past the last page, and up far past the first.
				Assert.Equal(-300, DragAndSettle(window, new Vector3(480, 600, 0), new Vector3(480, 100, 0), new Vector3(480, 100, 0), null).y, 1);
				Assert.Equal(3, window.GetScrollIndex());
				Assert.Equal(0, DragAndSettle(window, new Vector3(480, 100, 0), new Vector3(480, 600, 0), new Vector3(480, 600, 0), null).y, 1);
				Assert.Equal(0, window.GetScrollIndex());
			}
			finally { Destroy(cam.gameObject, go); }
		}

		[Fact]
		public void ListWindowSnapsFromItsStartWhereverTheReleaseFalls()
		{
			// A band 200 high across the screen, starting 50 right of its parent's origin; pages 0 to -3.
			var go = Window(out var cam, new Vector3(960, 200, 0), new Vector3(50, 0, 0));
			var target = new GameObject("scrollTarget").AddComponent<Target>();
			var window = go.AddComponent<ScrollWindow>();
			window.viewCamera = cam;
			window.cellSize = new Vector2(100, 0);
			window.scrollRange = new Rect(-300, 0, 300, 0);
			window.targetObject = target.gameObject;
			window.messageScrollEnd = "OnEnd";
			try
			{
				window.SetScrollIndex(-2, 0);
				Assert.Equal(-150, go.transform.localPosition.x, 1);
				window.SetScrollIndex(0, 0);
				Assert.Equal(50, go.transform.localPosition.x, 1);
				// Let go above the band: the drag still ends on a page and tells the target.
				Assert.Equal(-150, DragAndSettle(window, new Vector3(700, 320, 0), new Vector3(550, 320, 0), new Vector3(550, 600, 0), null).x, 1);
				Assert.Equal(new[] { go }, target.ends);
				// A click above the band while the snap runs leaves the snap to finish.
				Assert.Equal(50, DragAndSettle(window, new Vector3(300, 320, 0), new Vector3(450, 320, 0), new Vector3(450, 320, 0), new Vector3(450, 600, 0)).x, 1);
				// Far past the first page: held at page 0.
				Assert.Equal(50, DragAndSettle(window, 100, 900), 1);
				Assert.Equal(0, window.GetScrollIndex());
			}
			finally { Destroy(cam.gameObject, target.gameObject, go); }
		}
	}
}
