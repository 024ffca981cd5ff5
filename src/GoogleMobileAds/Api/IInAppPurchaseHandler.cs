using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The app's purchase logic, given to the ads plugin.
    /// </summary>
    public interface IInAppPurchaseHandler
    {
        /// <summary>
        /// The key for validate receipt data in google play store.
        /// </summary>
        string AndroidPublicKey { get; }

        /// <summary>
        /// Called when an inapp billing result is finished of purcahse.
        /// </summary>
        void OnInAppPurchaseFinished(IInAppPurchaseResult result);

        /// <summary>
        /// Called when a purchase is valid.
        /// </summary>
        bool IsValidPurchase(string sku);
    }
}
