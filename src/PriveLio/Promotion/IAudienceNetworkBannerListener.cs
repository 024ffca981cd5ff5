/*
 * Banner listener callbacks for error, loaded and clicked events.
 */
namespace PriveLio.Promotion
{
	public interface IAudienceNetworkBannerListener
	{
        void OnBannerError(string errorMessage);
        void OnBannerAdLoaded();
        void OnBannerAdClicked();
    }
}
