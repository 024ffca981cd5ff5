/*
 * Tests whether two puzzle points match a level's stored hint. The hint at an index is a pair of
 * cell indices, and both points are converted to indices and compared in either order.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

using stdAssert = System.Diagnostics.Debug;
using PriveLio;
using Debug = PriveLio.Diagnostics.Debugger;

namespace Data
{
    public static class LevelExtentions
    {
        public static bool CheckHint(this Data.Level _this, 
            int index, Point point1, Point point2)
        {
            if (index >= 0 && index < _this.hints.Length)
            {
                int hintindex1 = _this.hints[index][0];
                int hintindex2 = _this.hints[index][1];
                Point hint = new Point(hintindex1, hintindex2);
                // Because && binds tighter than ||, a hint of (3,7) matches points that map to 3
                // then 7 or to 7 then 3.
                if (hint.x == Coordinate.PuzzleToIndex(point1)
                    && hint.y == Coordinate.PuzzleToIndex(point2)
                    || hint.y == Coordinate.PuzzleToIndex(point1)
                    && hint.x == Coordinate.PuzzleToIndex(point2))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
