/*
 * Builds the ad clients and the banner height lookup used by the API layer; each method returns or
 * defers to the Android implementation.
 */
namespace GoogleMobileAds
{
	using GoogleMobileAds.Api;
	using GoogleMobileAds.Android;
	using GoogleMobileAds.Common;
	
	internal class GoogleMobileAdsClientFactory
	{
		public GoogleMobileAdsClientFactory()
		{
		}
		
		internal static IGoogleMobileAdsBannerClient GetGoogleMobileAdsBannerClient(IAdListener listener)
		{
			return new AndroidBannerClient(listener);
		}
		
		internal static IGoogleMobileAdsInterstitialClient GetGoogleMobileAdsInterstitialClient(IAdListener listener)
		{
			return new AndroidInterstitialClient(listener);
		}
		
		internal static int GetBannerHeightInPixel(AdSize adSize)
		{
			return AndroidBannerClient.GetBannerHeightInPixel(adSize);
		}
	}
	
}
