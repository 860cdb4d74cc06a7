/*
 * Holds a target pixel width and height with a scale; Match reports only exact size matches.
 */
using UnityEngine;

[System.Serializable]
public class tk2dCameraResolutionOverride {
    public int width = 0;
    public int height = 0;
    public float scale;
	
	public bool Match(int pixelWidth, int pixelHeight)
	{
		return (pixelWidth == width && pixelHeight == height);
	}
}
