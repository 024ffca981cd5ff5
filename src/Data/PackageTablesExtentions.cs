/*
 * Renumbers packages to their array index and sums the score stored in each package record as the
 * table's star total.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

using stdAssert = System.Diagnostics.Debug;

namespace Data
{
    public static class PackageTablesExtentions
    {
        public static void Normalize(this Data.PackageTables _this)
        {
            for (int i = 0; i < _this.packages.Length; i++)
            {
                // Afterwards packages[i].num == i, which matches the array order that
                // GetUnlockStarCount walks.
                _this.packages[i].num = i;
            }
        }

        public static int TotalStarCount(this Data.PackageTables _this)
        {
            int total = 0;
            for(int i = 0; i < _this.packages.Length; i++)
            {
                total += _this.packages[i].record.score;
            }
            return total;
        }
    }
}
