namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Internal interface with methods to alert listeners.
    /// </summary>
    internal interface IAdListener
    {
        /// <summary>
        /// Fires when an ad is loaded.
        /// </summary>
        void FireAdLoaded();

        /// <summary>
        /// Fires when an ad fails to load.
        /// </summary>
        /// <param name="message"></param>
        void FireAdFailedToLoad(string message);

        /// <summary>
        /// Fires when an ad is opened.
        /// </summary>
        void FireAdOpened();

        /// <summary>
        /// Fires when an ad is about to be closed.
        /// </summary>
        void FireAdClosing();

        /// <summary>
        /// Fires when an ad is closed.
        /// </summary>
        void FireAdClosed();

        /// <summary>
        /// Fires when an ad makes the user leave the application.
        /// </summary>
        void FireAdLeftApplication();
    }
}
