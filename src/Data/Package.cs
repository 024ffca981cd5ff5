/*
 * Package data with its level tables and store ids, plus a record that starts locked.
 */
namespace Data
{
    public class Package : Recorded<Package.Record>
    {
        public class Record
        {
            public bool locked = true;
            public int score;
            public int page;
            public int achievement;
        }

        public int num;
        public string name;
        public int count;
        public int levelCount
        {
            // levelCount returns count and nothing else.
            get { return count; }
        }

        public LevelTables levelTables;
        public string shopId;
        public string inventoryId;
    }
}
