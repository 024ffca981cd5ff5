namespace Data
{
    public class GameData
    {
        public class Record
        {
            public int highScore;
        }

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
