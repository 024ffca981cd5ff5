/*
 * Holds the packages, their achievements, an isIAP flag and a record keeping a page.
 */
namespace Data
{
    public class PackageTables : Recorded<PackageTables.Record>
    {
        public class Record
        {
            public int page;
        }

        public Package[] packages;
        public PackageAchievement[] achievements;
        public bool isIAP;
    }
}
