// Stand-in for NGUI's widgets (and UnitySysFont's UISysFontLabel): they hold their values; the extent of a widget is its localScale.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { Left = 3, Center, Right }

	Color mColor = Color.white;
	Pivot mPivot = Pivot.Center;
	int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	public virtual void MakePixelPerfect() { }

	// Text widgets become as large as their text: a half-square per narrow character, a square per wide one.
	protected void FitText(string text, float size)
	{
		float w = 0f;
		foreach (char c in text ?? "") w += c < 0x1100 ? 0.5f : 1f;
		// An empty label keeps one square, so a text set later still shows.
		transform.localScale = new Vector3(System.Math.Max(w, 1f) * size, size, 1f);
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas { get; set; }
	public string spriteName { get; set; }
}

public class UISlicedSprite : UISprite
{
	public bool fillCenter { get; set; } = true;
}

public class UITiledSprite : UISlicedSprite { }

public class UIFilledSprite : UISprite
{
	public enum FillDirection { Vertical = 1 }

	public FillDirection fillDirection { get; set; }
	public float fillAmount { get; set; } = 1f;
}

public class UILabel : UIWidget
{
	public UIFont font { get; set; }
	public string text { get; set; }

	public override void MakePixelPerfect() { FitText(text, 32f); }
}

// Fits its size to its text whenever the text changes, as the plug-in's label does.
public class UISysFontLabel : UIWidget
{
	string mText;

	public string text { get { return mText; } set { mText = value; FitText(value, FontSize); } }
	public int FontSize { get; set; } = 20;

	public override void MakePixelPerfect() { FitText(text, FontSize); }
}

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour { }
