/*
 * Star total across both the main package table and the expansion table.
 */
using UnityEngine;

namespace Data
{
    public static class RootExtentions
    {
        public static int TotalStarCount(this Data.Root _this)
        {
            return _this.packageTables.TotalStarCount() + _this.packageExpansions.TotalStarCount();
        }
    }
}
