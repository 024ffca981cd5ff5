/*
 * Plain data: a count and three strings, clear, perfect and key.
 */
namespace Data
{
    public class PackageAchievement
    {
        public int count;
        public string clear;
        public string perfect;
        public string key;
    }
}
