using System;

namespace Data
{
    /// <summary>
    /// The shipped content: the two package tables, options and game data, plus what is being
    /// played now.
    /// </summary>
    public class Root
    {
        public PackageTables packageTables;
        public Options options;
        public PackageTables packageExpansions;
        public GameData gameData;

        public PackageTables currentPackageTables;
        public Package currentPackage;
        public Level currentLevel;

        /// <summary>
        /// The level after currentLevel in currentPackage, or null after the last one.
        /// </summary>
        public Level nextLevel
        {
            get { return Next(currentPackage.levelTables.levels, currentLevel); }
        }

        /// <summary>
        /// The package after currentPackage in currentPackageTables, or null after the last one.
        /// </summary>
        public Package nextPackage
        {
            get { return Next(currentPackageTables.packages, currentPackage); }
        }

        static E Next<E>(E[] items, E item) where E : class
        {
            int index = Array.IndexOf(items, item) + 1;
            return index > 0 && index < items.Length ? items[index] : null;
        }
    }
}
