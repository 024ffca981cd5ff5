/*
 * Package operations for unlock state, star counts and purchase status. Unlock clears the locked
 * flag on the package and on its first level, and saves both. A package with no shop id counts as
 * purchased. Any other package needs either the all-packages item or its own inventory item in the
 * Wallet. The star requirement for a non-IAP package grows with the level counts of the packages
 * listed before it.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

using stdAssert = System.Diagnostics.Debug;

using PriveLio;

namespace Data
{
    public static class PackageExtentions
    {
        public static bool Unlock(this Data.Package _this)
        {
            _this.levelTables.levels[0].record.locked = false;
            _this.levelTables.levels[0].SaveContext();

            _this.record.locked = false;
            _this.SaveContext();
            return true;
        }

        public static int GetAchievementCount(this Data.Package _this)
        {
            int total = 0;
            foreach (var lv in _this.levelTables.levels)
            {
                if (lv.record.locked)
                    continue;
                // Each unlocked level adds at most 3, so a best of 5 adds 3, and locked levels add
                // nothing.
                total += Mathf.Min(
                    lv.record.best, 3
                );
            }
            return total;
        }
        public static bool IsIAPPackage(this Data.Package _this)
        {
            if (string.IsNullOrEmpty(_this.shopId))
                return false;
            return true;
        }
        public static bool IsPurchasedPackage(this Data.Package _this)
        {
            if (!_this.IsIAPPackage())
                return true;

            if ( Wallet.GetItemCount( Data.Const.Package.allPackageInventoryId ) > 0 )
                return true;
            if (Wallet.GetItemCount(_this.inventoryId) > 0)
                return true;

            return false;
        }
        public static int GetUnlockStarCount(this Data.Package _this, Root root)
        {
            PriveLio.Diagnostics.Debugger.Assert(!_this.IsIAPPackage());
            if (_this.IsIAPPackage())
                return -1;

            float required = 0;
            foreach (var package in root.packageTables.packages)
            {
                if (_this == package)
                    break;
                // Each earlier package adds 1.5 per level. Earlier packages of 10 and 11 levels
                // give 31.5, and the cast truncates that to 31.
                required += package.levelCount * 1.5f;
            }
            return (int)required;
        }
    }
}
