/*
 * Options record: review state, the review popup date and the alarm flag.
 */
namespace Data
{
    public class Options : Recorded<Options.Record>
    {
        public class Record
        {
            public bool isWriteReview;
            /// <summary>
            /// Defaults to the text "none" rather than null.
            /// </summary>
            public string showReviewPopupDate = "none";
            public bool enableAlarm;
        }
    }
}
