/*
 * Shows a rating image that fades in over 2 seconds, stays for 3.5 seconds, fades out over 2
 * seconds and then destroys itself. It also builds a gray and white test texture and reports the
 * screen size in pixels.
 */
using UnityEngine;
using Holoville.HOTween;

namespace PriveLio
{
	public static class BMTool
	{
		public static void ShowMediaRating()
		{
			Debug.Log("ShowMediaRating");
			GUITexture gtex = GameObjectExt.CreateTemporaryGameObjectWithComponent<GUITexture>();
			Texture2D tex = Resources.Load("all_usage_90", typeof(Texture)) as Texture2D;
			if( tex == null )
			{
				Debug.LogError("Rating Texture : all_usage_90 not Found");
				return;
			}
		
			Vector2 screenSize = GetScreenPixelSize();
			float screenRatio = screenSize.y / screenSize.x;
		
			float texRatio = (float)tex.height / tex.width;
		
			// Height stays at 0.2 and width is 0.16 times both height/width ratios; for example, a
			// 100x50 texture on a 1920x1080 screen gives 0.16 × 0.5 × 0.5625 = 0.045.
			Vector3 gtexScale = new Vector3(0.16f * texRatio * screenRatio, 0.20f, 1f);
			gtex.transform.localScale = gtexScale;
			gtex.transform.position = gtexScale / 2f;
			gtex.texture = tex;
			
			// The starting color is kept as the fade-in target before alpha drops to clear.
			Color orignalColor = gtex.color;
			gtex.color = Color.clear;

			Sequence seq = new Sequence(new SequenceParms());
			seq.Append(HOTween.To(gtex, 2f, "color", orignalColor, false));
			seq.AppendInterval(3.5f);
			seq.Append(HOTween.To(gtex, 2f, new TweenParms()
								  .Prop("color", Color.clear)
								  .OnComplete(RemoveMediaRating, gtex.gameObject)
			));
			seq.Play();
		}
		
		static void RemoveMediaRating(TweenEvent data)
		{
			// OnComplete stores its extra arguments as an object array, so the game object passed
			// in ShowMediaRating is element 0.
			GameObject obj = ((object[])data.parms)[0] as GameObject;
			Object.Destroy(obj);
		}
		
		public static Texture2D CreateDummyTexture(int width, int height)
		{
			Texture2D texture = new Texture2D(width, height);
			
			for(int y=0; y<height; ++y)
			{
				for(int x=0; x<width; ++x)
				{
					// A pixel is white where x and y share a set bit and gray otherwise; row 0 and
					// column 0 are all gray, (3,1) is white and (2,1) is gray.
					Color color = (x & y) > 0 ? Color.white : Color.gray;
					texture.SetPixel(x, y, color);
				}
			}
			
			texture.Apply();
			return texture;
		}
		
		public static Vector2 GetScreenPixelSize()
		{
			return new Vector2(Screen.width, Screen.height);
		}
	}
}
