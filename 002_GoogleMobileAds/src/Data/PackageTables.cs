namespace Data
{
    public class PackageTables
    {
        public class Record
        {
            public int page;
        }

        public Package[] packages;
        public PackageAchievement[] achievements;
        public bool isIAP;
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
