/// <summary>
/// A cell of the board: column x, row y (row 0 at the bottom).
/// </summary>
public struct Point {
	public int x;
	public int y;

	public Point(int _x, int _y) {
		x = _x;
		y = _y;
	}
}
