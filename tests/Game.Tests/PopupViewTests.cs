// PopupView: the box collider it builds over a shown popup blocks presses to what lies beneath.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("engine")]
	public class PopupViewTests
	{
		[Fact]
		public void PopupReopenedInTheFrameItWasClosedKeepsItsBlockingCollider()
		{
			// One world unit a pixel: the screen's centre (480, 320) is the origin.
			var cam = new GameObject("popupCamera").AddComponent<Camera>();
			cam.orthographicSize = 320;
			cam.transform.position = new Vector3(0, 0, -10);
			var go = new GameObject("popup");
			var button = new GameObject("button");
			button.transform.parent = go.transform;
			button.transform.localPosition = new Vector3(100, 0, 0);
			button.AddComponent<BoxCollider>();
			var popup = go.AddComponent<PopupView>();
			popup.viewCamera = cam;
			popup.genCollider = true;
			try
			{
				popup.Show(true);
				Engine.Step();
				PopupView.ShowAll(false);
				popup.Show(true);
				Engine.Step();
				// Between the popup's origin and its button, where only the built box lies.
				Assert.True(PopupView.HitTestAll(new Vector3(530, 320, 0)));
			}
			finally
			{
				PopupView.ShowAll(false);
				Object.Destroy(cam.gameObject);
				Object.Destroy(go);
				Engine.Step();
			}
		}
	}
}
