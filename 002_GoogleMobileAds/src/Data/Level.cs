namespace Data
{
    public class Level
    {
        public class Record
        {
            public int best;
            public bool locked = true;
            public bool hint;
        }

        public byte[] blocks;
        public byte[][] hints;
        public int num;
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
