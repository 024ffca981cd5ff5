namespace GoogleMobileAds.Api
{
    /// <summary>
    /// IInAppPurchaseResult has been called when the inapp billing categories is finished.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// The product id.
        /// </summary>
        string ProductId { get; }

        /// <summary>
        /// You should call the method after the events processing.
        /// </summary>
        void FinishPurchase();
    }
}
