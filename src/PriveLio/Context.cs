/*
 * Static holder for shared platform, social, store, ad and analytics service objects. Each is a
 * public static field with no initializer, so it is null until assigned.
 */
using PriveLio.Store;

namespace PriveLio
{
	public static class Context
	{		
		public static PlatformContext					BMPlatform;
		public static FacebookContext					Facebook;
		public static UncleBillContext					UncleBill;
		public static SocialPlatformContext     SocialPlatformBase;
		public static ChartboostSDK.Chartboost	ChartBoost;
		public static FlurryHelper               Flurry;
		public static DWATTHelper                DWATT;
		public static AdManager                  BADManager;
	}
}
