// ScrollWindow2, the scroll control no scene names: a drag moves the window, the release snaps it to a page
// inside its range and tells the target.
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
		static float DragAndSettle(ScrollWindow2 window, float fromX, float toX)
		{
			for (int i = 0; i <= 5; i++) { Input.SetMouse(true, new Vector3(fromX + (toX - fromX) * i / 5, 320, 0)); Engine.Step(); }
			Input.SetMouse(false, new Vector3(toX, 320, 0));
			for (int i = 0; i < 45; i++) Engine.Step();
			return window.transform.localPosition.x;
		}

		[Fact]
		public void ReleaseSnapsToAPageInsideTheRangeAndTellsTheTarget()
		{
			var cam = new GameObject("scrollCamera").AddComponent<Camera>();
			cam.orthographicSize = 320;
			cam.transform.position = new Vector3(0, 0, -10);
			var target = new GameObject("scrollTarget").AddComponent<Target>();
			var go = new GameObject("window");
			go.AddComponent<BoxCollider>().size = new Vector3(960, 640, 0);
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
			}
			finally
			{
				Object.Destroy(cam.gameObject);
				Object.Destroy(target.gameObject);
				Object.Destroy(go);
				Engine.Step();
			}
		}
	}
}
