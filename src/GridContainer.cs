/*
 * Wraps a "gridList" prefab in a draggable NGUI grid whose cells each pair a model value with the
 * GameObject that shows it. Subclasses supply a layout delegate. Add calls it for each new cell
 * after creating the default sizer and before attaching the button, collider and list entry.
 * _itemList is the single record of cells. UpdateGrid derives the content size from the cell count
 * and stretches the background sprites and root collider to match, so callers run it after adding
 * or removing cells. DragFinished and SetToTop snap the content back when the drag panel above the
 * grid doesn't need to scroll.
 */
using UnityEngine;
using System.Collections.Generic;
using PriveLio;

public class GridContainer<T>
{
	protected UIGrid _grid;
	protected UISlicedSprite _inner;
	protected UISlicedSprite _outer;
	protected UISprite _separator;
	protected UISprite _sizer;
	protected GameObject _gridRoot;
	protected Vector2 _size;
	protected bool useCustomSizer;
	LayoutFunc _layoutFunc;
	protected List<Entry> _itemList = new List<Entry>();

	/// <summary>
	/// Pairs a model with its cell; since it is a struct, lookups return copies.
	/// </summary>
	protected struct Entry {
		public T model;
		public GameObject view;

		public Entry (T m, GameObject go) {
			model = m;
			view = go;
		}
	}

	public delegate void LayoutFunc (T model, GameObject view, out bool clickable);

	/// <summary>
	/// The cell size sets both the grid spacing and the initial scale of the background sprites;
	/// UpdateGrid later replaces that scale.
	/// </summary>
	public GridContainer (GameObject parent, float cellWidth, float cellHeight) {
		var prefab = PlatformUI.LoadPrefab ("gridList", false);
		_gridRoot = NGUITools.AddChild (parent, prefab);
		// This collider is the BoxCollider that UpdateGrid resizes.
		NGUITools.AddWidgetCollider (_gridRoot);
		_gridRoot.AddComponent<UIDragPanelContents> ();

		_grid = _gridRoot.transform.Find ("grid").GetComponent<UIGrid> ();
		_inner = _gridRoot.transform.Find ("inner").GetComponent<UISlicedSprite> ();
		_outer = _gridRoot.transform.Find ("outer").GetComponent<UISlicedSprite> ();

		_grid.cellHeight = cellHeight;
		_grid.cellWidth = cellWidth;
		_inner.transform.SetLocalScaleXY (cellWidth, cellHeight);
		_outer.transform.SetLocalScaleXY (cellWidth, cellHeight);

		var panel = NGUITools.FindInParents<UIDraggablePanel> (_grid.gameObject);
		// Requires a UIDraggablePanel among the grid's ancestors.
		panel.onDragFinished = DragFinished;
	}

	public UIGrid grid {
		get { return _grid; }
	}

	public Bounds bounds {
		get { return new Bounds (_outer.transform.localPosition, _outer.transform.localScale); }
	}

	void DragFinished () {
		var panel = NGUITools.FindInParents<UIDraggablePanel> (_grid.gameObject);
		// When the content fits along the scroll axis, it springs back: horizontal lists to the
		// middle, vertical lists to the top.
		if (_grid.arrangement == UIGrid.Arrangement.Horizontal) {
			if (!panel.shouldMoveHorizontally) {
				panel.SpringToRelative (0.5f, 0f);
			}
		}
		else if (!panel.shouldMoveVertically) {
			panel.SpringToRelative (0f, 0f);
		}
	}

	public void SetLayoutFunc (LayoutFunc layoutFunc) {
		_layoutFunc = layoutFunc;
	}

	public void UpdateGrid () {
		if (_grid.arrangement == UIGrid.Arrangement.Horizontal) {
			// Horizontal grids grow in width with each cell, vertical grids in height.
			_size.x = _grid.cellWidth * _itemList.Count;
			_size.y = _grid.cellHeight;
		}
		else {
			_size.x = _grid.cellWidth;
			_size.y = _grid.cellHeight * _itemList.Count;
		}
		_grid.Reposition ();

		Vector2 size = _size;
		// Example: a vertical grid with 500-wide, 140-high cells and 3 items gives size (500, 420)
		// and centerY = -210 + 70 - 1.5 = -141.5. In a horizontal grid the first two terms cancel,
		// leaving -count * 0.5.
		float centerY = -size.y / 2f + _grid.cellHeight / 2f - _itemList.Count * 0.5f;

		// The inner sprite gets a 20-unit margin and the outer one 30 more: (520, 440) and (550,
		// 470) in the example.
		size += Vector2.one * 20f;
		// The null checks let subclasses destroy the backgrounds and drop their references.
		if (_inner) {
			_inner.transform.SetLocalPositionXY (0f, centerY);
			_inner.transform.SetLocalScaleXY (size.x, size.y);
		}

		size += Vector2.one * 30f;
		if (_outer) {
			_outer.transform.SetLocalPositionXY (0f, centerY);
			_outer.transform.SetLocalScaleXY (size.x, size.y);
		}

		var box = _gridRoot.collider as BoxCollider;
		box.center = new Vector3 (0f, centerY);
		// The drag collider is 1.3 times the outer size, (715, 611) in the example.
		box.size = new Vector3 (size.x, size.y) * 1.3f;
	}

	public void SetToTop () {
		var panel = NGUITools.FindInParents<UIDraggablePanel> (_grid.gameObject);
		Vector2 resetPos = Vector2.zero;
		// Applies the same rule as DragFinished through ResetPosition; vertical grids reset to (0,
		// 0).
		if (_grid.arrangement == UIGrid.Arrangement.Horizontal && !panel.shouldMoveHorizontally) {
			resetPos.x = 0.5f;
		}
		panel.relativePositionOnReset = resetPos;
		panel.ResetPosition ();
	}

	UIDraggablePanel GetDraggablePanel () {
		return NGUITools.FindInParents<UIDraggablePanel> (_grid.gameObject);
	}

	public void AddItemArray (T[] itemList) {
		foreach (T item in itemList) {
			Add (item);
		}
		UpdateGrid ();
	}

	public GameObject Add (T item) {
		var go = NGUITools.AddChild (_grid.gameObject);

		// The default sizer is a nearly transparent black sprite that fills the cell. It becomes
		// _sizer, the tween target that shows the press tint. With useCustomSizer set, the layout
		// delegate must set _sizer itself.
		if (!useCustomSizer) {
			var sizer = NGUITools.AddWidget<UISlicedSprite> (go);
			sizer.gameObject.name = "sizer";
			sizer.atlas = PlatformUI.Instance.platformAtlas;
			sizer.spriteName = "white";
			sizer.color = new Color32 (0, 0, 0, 1);
			sizer.transform.SetLocalScaleXY (_grid.cellWidth, _grid.cellHeight);
			sizer.depth = 3;
			sizer.MakePixelPerfect ();
			_sizer = sizer;
		}

		bool clickable = false;
		// The layout delegate must be set before the first Add.
		_layoutFunc (item, go, out clickable);

		if (clickable) {
			var button = go.AddComponent<UIButton> ();
			button.pressed = new Color32 (75, 75, 75, 255);
			// _sizer holds whichever sizer was set last, which is this cell's.
			if (_sizer != null) {
				button.tweenTarget = _sizer.gameObject;
			}
		}

		// Added after the layout so the collider can cover the widgets the layout created.
		NGUITools.AddWidgetCollider (go);
		go.AddComponent<UIDragPanelContents> ();
		_itemList.Add (new Entry (item, go));
		return go;
	}

	public void RemoveByModel (T m) {
		// Models are matched with Equals, and only the first match is removed. Neither removal nor
		// Clear changes the grid size until UpdateGrid runs.
		int idx = _itemList.FindIndex (item => item.model.Equals (m));
		RemoveAt (idx);
	}

	public void RemoveByView (GameObject v) {
		int idx = _itemList.FindIndex (item => item.view == v);
		RemoveAt (idx);
	}

	void RemoveAt (int idx) {
		Object.Destroy (_itemList[idx].view);
		_itemList.RemoveAt (idx);
	}

	public void Clear () {
		// Object.Destroy takes effect at the end of the frame, while the list empties immediately.
		_itemList.ForEach (item => Object.Destroy (item.view));
		_itemList.Clear ();
	}

	public void Setseparator (UISprite sep) {
		_separator = sep;
	}

	public T GetModelAt (int idx) {
		return _itemList[idx].model;
	}

	public GameObject GetViewAt (int idx) {
		return _itemList[idx].view;
	}

	public int Count {
		get { return _itemList.Count; }
	}

	protected void AddHorizontalSeparator (GameObject parent) {
		var separator = NGUITools.AddWidget<UITiledSprite> (parent);
		separator.atlas = PlatformUI.Instance.platformAtlas;
		separator.spriteName = "white";
		separator.color = new Color32 (70, 70, 70, 200);
		// Runs along the bottom edge of the cell, one cell wide and 2 units high.
		separator.transform.SetLocalPositionXY (0f, -_grid.cellHeight / 2f);
		separator.transform.SetLocalScaleXY (_grid.cellWidth, 2f);
		separator.gameObject.name = "separator";
		separator.MakePixelPerfect ();
	}
}
