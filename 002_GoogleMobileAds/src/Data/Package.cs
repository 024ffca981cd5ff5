namespace Data
{
    public class Package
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
            get { return count; }
        }

        public LevelTables levelTables;
        public string shopId;
        public string inventoryId;
        public string key;

        Record rec;
        public Record record
        {
            get { return rec ?? (rec = Records.Load<Record>(key)); }
        }

        public void SaveContext()
        {
            Records.Save(key, record);
        }
    }
}
