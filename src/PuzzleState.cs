/*
 * Holds the puzzle controller's states. The game state sends each mouse phase to the controller's
 * button handlers and starts a 0.25 second Simulate coroutine whenever a held press reports true.
 * The edit state puts a row of palette items just below the grid, one per column, each carrying
 * its column number as its value. Dragging from a palette item previews its value on the grid item
 * under the pointer. Releasing writes that value into the grid item, and Exit destroys the palette
 * sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleState : State<PuzzleController, ePUZZLE_STATE>
{
	public PuzzleState( ePUZZLE_STATE eState ) : base( eState ) { }
	
	public override bool Enter(PuzzleController context)
	{
		base.Enter( context );
		return true;
	}
}

public class PuzzleStateGame : PuzzleState
{
	public PuzzleStateGame() : base( ePUZZLE_STATE.ePuzzleGame ) { }
	
	public override bool Enter(PuzzleController context)
	{
		base.Enter( context );
		return true;
	}
	
	public override bool Execute (PuzzleController context)
	{
		// Down, held-but-not-released and up are exclusive, so at most one handler runs each
		// frame.
		if( Input.GetMouseButtonDown( 0 ) )
		{
			context.ButtonDownProcess();
		}
		else if( Input.GetMouseButton( 0 ) && !Input.GetMouseButtonUp( 0 ) )
		{
			if( context.ButtonPressProcess() )
			{
				context.StartCoroutine( context.Simulate( 0.25f, true ));
			}
		}
		else if( Input.GetMouseButtonUp( 0 ) )
		{
			context.ButtonUpProcess();
		}
		
		return true;
	}
}

public class PuzzleStateEdit : PuzzleState
{
	/// <summary>
	/// List position i holds the palette item for column i, and GetEditPuzzleItem depends on that
	/// order.
	/// </summary>
	public List<PuzzleItem> _prototype = new List<PuzzleItem>();
	/// <summary>
	/// itemPrev is the palette item being dragged, or null when no palette drag is active;
	/// itemMirror is the grid item that currently shows the preview.
	/// </summary>
	public PuzzleItem itemPrev;
	public PuzzleItem itemMirror;
	
	public PuzzleStateEdit() : base( ePUZZLE_STATE.ePuzzleEdit ) { }
	
	public override bool Enter(PuzzleController context)
	{
		base.Enter( context );
		
		int width = Coordinate.width;
		int height = Coordinate.height;

		
		// Palette items sit at indices width*height to width*height+width-1; with width 7 and
		// height 8 that is 56 to 62, and item i carries value i.
		for(int i = 0;i < width;++i)
		{
			PuzzleItem item = new PuzzleItem();
			_prototype.Add( item );
			item.point = Coordinate.IndexToPuzzle( i + width * height );
			item.value = i;
			context.SetSprite(item, item.value);
		}
		
		itemPrev	= null;
		return true;
	}
	
	public PuzzleItem GetEditPuzzleItem( Vector3 position )
	{
		Point p = Coordinate.WorldToPuzzle( position );
		int index = Coordinate.PuzzleToIndex( p );
		
		int width = Coordinate.width;
		int height = Coordinate.height;
		
		// Only indices in the row just below the grid map to a palette item. With width 7 and
		// height 8, index 60 returns _prototype[4], while 55 or 63 returns null.
		if( index < width * height || index >= width * (height+1) )
			return null;
		
		return _prototype[ index - width * height ];
	}
	
	public override bool Execute (PuzzleController context)
	{
		if( Input.GetMouseButtonDown( 0 ) )
		{
			// A press can start a palette drag only when the controller does not take it, meaning
			// ButtonDownProcess returned false.
			if(false == context.ButtonDownProcess())
			{
				Vector3 position = context.GetInputPosition();
				PuzzleItem item = GetEditPuzzleItem(position);
				if(null != item)
				{
					itemPrev = item;
					itemMirror=	null;
				}
			}
		}
		else if( Input.GetMouseButton( 0 ) && !Input.GetMouseButtonUp( 0 ) )
		{
			if(null == itemPrev)
			{
				context.ButtonPressProcess();
			}
			else
			{
				Vector3 position = context.GetInputPosition();
				
				PuzzleItem itemCur = context.GetPuzzleItem(position);
				// When the pointer reaches a different grid item, the previous item gets its own
				// sprite back and the new one shows the dragged value; neither item's value
				// changes yet.
				if(itemCur != itemMirror)
				{
					if(null != itemMirror)
					{
						context.SetSprite(itemMirror, itemMirror.value);
					}
					itemMirror = itemCur;
					if(null != itemMirror)
					{
						context.SetSprite(itemMirror, itemPrev.value);
					}
				}
			}
		}
		else if( Input.GetMouseButtonUp( 0 ) )
		{
			if(null == itemPrev)
			{
				context.ButtonUpProcess();
			}
			else
			{
				Vector3 position = context.GetInputPosition();

				PuzzleItem item = context.GetPuzzleItem(position);
				if(null != item)
				{
					// A preview left on another item is restored before the item under the pointer
					// takes the dragged value for good.
					if(item != itemMirror)
					{
						if(null != itemMirror)
						{
							context.SetSprite(itemMirror, itemMirror.value);						
						}
					}
					item.value = itemPrev.value;
					context.SetSprite(item, item.value);
				}
				itemPrev = null;
				itemMirror = null;
			}
		}
		return true;
	}

	public override bool Exit (PuzzleController context)
	{
		base.Exit (context);

		// Each palette sprite's GameObject is destroyed and the list is emptied, so the next Enter
		// builds a fresh row.
		for(int i = 0;i < _prototype.Count;++i)
		{
			PuzzleItem item = _prototype[i];
			if(null != item.sprite)
			{
				Object.Destroy(item.sprite.gameObject);
			}
			item.sprite = null;
		}
		_prototype.Clear();
		
		return true;
	}
}
