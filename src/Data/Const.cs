/*
 * Shared constants: the wallet item id that owns every package, and a page size of 4 × 6 = 24.
 */
namespace Data
{
    public class Const
    {
        public class Package
        {
            public const string allPackageInventoryId = "all_packages";

        }
        public class Level
        {
            public const int width = 4;
            public const int height = 6;

            public const int page = width * height;

        }
    }
}
