namespace Data
{
    public class Options
    {
        public class Record
        {
            public bool isWriteReview;
            public string showReviewPopupDate = "none";
            public bool enableAlarm;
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
