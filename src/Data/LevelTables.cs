/*
 * Holds the array of levels belonging to one package.
 */
namespace Data
{
    public class LevelTables
    {
        public Level[] levels;
    }
}
