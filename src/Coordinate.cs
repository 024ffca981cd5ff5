/*
 * Converts between grid cells, flat row-major indices and world positions. The grid is width by
 * height cells spaced margin apart, with x centred on zero and y starting half a cell above zero.
 */
using UnityEngine;

public class Coordinate 
{
	public static int width = BTI.W;
	public static int height= BTI.H;

	public static float margin = Block.S;
	
	public static bool Contains(Point point)
	{
		if( point.x < 0 ) return false;
		if( point.x >= width ) return false;
		if( point.y < 0 ) return false;
		if( point.y >= height ) return false;
		return true;
	}

	public static Point IndexToPuzzle(int index) 
	{
		Point temp;
		// Row-major layout: with a width of 8, index 19 gives x 3 and y 2, and PuzzleToIndex maps
		// that back to 19.
		temp.x = index % width;
		temp.y = index / width;
		return temp;
	}

	public static int PuzzleToIndex(int x, int y) 
	{
		return x +  y * width;
	}

	public static int PuzzleToIndex(Point point) 
	{
		return PuzzleToIndex(point.x, point.y);
	}

	public static Point WorldToPuzzle(Vector3 position) {
		Point point;

		// Inverse of PuzzleToWorld: x is shifted by width/2 (integer division) and y by half a
		// cell, and rounding snaps the position to the nearest cell.
		point.x = (int)Mathf.Round(position.x / margin + width/2);
		point.y = (int)Mathf.Round(position.y / margin - 0.5f);

		return point;
	}

	public static Vector3 PuzzleToWorld(Point point) {
		Vector3 position = Vector3.zero;
		position.x = (point.x - width/2) * margin;
		position.y = (point.y + 0.5f) * margin;
		position.z = 0;
		return position;
	}
}
