/// <summary>
/// A cell of the board (x column, y row from the bottom), or a hint packing two cell indices.
/// </summary>
public struct Point
{
	public int x;
	public int y;
	
	public override string ToString()
	{
		return string.Format("({0}, {1})", x, y);
	}
}
