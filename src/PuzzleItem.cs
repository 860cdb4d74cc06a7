/*
 * Pairs a puzzle grid point and a value with a tk2d sprite, and gives that sprite's GameObject, or
 * null when no sprite is set.
 */
using UnityEngine;

public class PuzzleItem
{
	public Point point;
	public tk2dSprite sprite;
	public int value;

    public PuzzleItem()
    {
    }

    public GameObject gameObject
    {
        get
        {
            if(null == sprite) { return null; }
            return sprite.gameObject;
        }
    }
}
