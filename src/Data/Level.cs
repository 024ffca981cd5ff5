/*
 * Level data: block bytes, hint arrays and a number, plus a record of best score and flags.
 */
namespace Data
{
    public class Level : Recorded<Level.Record>
    {
        public class Record
        {
            public int best;
            /// <summary>
            /// A new record starts locked.
            /// </summary>
            public bool locked = true;
            public bool hint;
        }

        public byte[] blocks;
        public byte[][] hints;
        public int num;
    }
}
