/*
 * A record type holding the high score, through the Recorded base.
 */
namespace Data
{
    public class GameData : Recorded<GameData.Record>
    {
        public class Record
        {
            public int highScore;
        }
    }
}
