/*
 * Interstitial ad listener callbacks for error, loaded, displayed, dismissed and clicked events.
 */
namespace PriveLio.Promotion
{
    public interface IAudienceNetworkListener
    {
        void OnError(string errorMessage);
        void OnAdLoaded();
        void OnInterstitialDisplayed();
        void OnInterstitialDismissed();
        void OnAdClicked();
    }
}
