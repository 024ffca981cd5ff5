/*
 * Sums each level's best record into a total score, and renumbers levels so that each one's num is
 * its array position.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

using stdAssert = System.Diagnostics.Debug;

using Debug = PriveLio.Diagnostics.Debugger;

namespace Data
{
    public static class LevelTablesExtentions
    {
        public static int GetTotalScore(this Data.LevelTables _this)
        {
            var totalScore = 0;

            foreach (var level in _this.levels)
                totalScore += level.record.best;

            return totalScore;
        }

        public static void Normalize(this Data.LevelTables _this)
        {
            for (int i = 0; i < _this.levels.Length; i++)
            {
                // Afterwards levels[i].num == i, so the third entry gets num 2.
                _this.levels[i].num = i;
            }
        }
    }
}
