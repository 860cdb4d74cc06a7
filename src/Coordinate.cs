/*
 * Converts between board cells, linear cell indices and world positions for a width-by-height grid
 * whose cells are margin apart, centred on x and raised by center.
 */
using UnityEngine;

public class Coordinate
{
    public static int width = 7;
    public static int height = 8;
    public static float margin = 5.65f;
    public static float center = 2.2f;

    public static bool Contains(Point point)
    {
        if (point.x < 0) return false;
        if (point.x >= width) return false;
        if (point.y < 0) return false;
        if (point.y >= height) return false;
        return true;
    }

    public static Point IndexToPuzzle(int index)
    {
        Point point;
        // Indices are row-major: with width 7, index 15 gives x 1, y 2.
        point.x = index % width;
        point.y = index / width;
        return point;
    }

    public static int PuzzleToIndex(int x, int y)
    {
        return x + y * width;
    }

    public static int PuzzleToIndex(Point point)
    {
        return PuzzleToIndex(point.x, point.y);
    }

    public static Point WorldToPuzzle(Vector3 position)
    {
        position.y -= center;
        Point point;
        // width / 2 and height / 2 are integer divisions (3 and 4), so cell (3, 4) maps to world
        // (0, center). Rounding snaps to the nearest cell without clamping, so check the result
        // with Contains.
        point.x = (int)Mathf.Round(position.x / margin + width / 2);
        point.y = (int)Mathf.Round(position.y / margin + height / 2);
        return point;
    }

    public static Vector3 PuzzleToWorld(Point point)
    {
        Vector3 position;
        position.x = (point.x - width / 2) * margin;
        position.y = (point.y - height / 2) * margin;
        position.z = 0;
        position.y += center;
        return position;
    }
}
