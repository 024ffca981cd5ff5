namespace ChartboostSDK
{
	/// <summary>
	/// Cause of a failed interstitial cache or show event.
	/// </summary>
	/// <remarks>
	/// <para>Not all platforms handle this enum. Here is what we have:-</para>
	/// <para>Name/iOS SDK/Android SDK/Unity iOS SDK</para>
	/// <para>Internal/Yes/Yes/?</para>
	/// <para>InternetUnavailable/Yes/Yes/?</para>
	/// <para>TooManyConnections/Yes/Yes/?</para>
	/// <para>WrongOrientation/?/?/?</para>
	/// <para>FirstSessionInterstitialsDisabled/Yes/Yes/?</para>
	/// <para>NetworkFailure/Yes/Yes/?</para>
	/// <para>NoAdFound/Yes/Yes/?</para>
	/// <para>InvalidLocation/Yes/?/?</para>
	/// <para>VideoId Missing/Yes/?/?</para>
	/// <para>NoHostActivity/?/Yes/?</para>
	/// <para>UserCancellation/?/Yes/?</para>
	/// <para>AssetsDownloadFailure/?/Yes/?</para>
	/// <para>Error{Creating,Displaying}View/?/Yes/?</para>
	/// <para>So unless you're exclusively on iOS you shouldn't use InvalidLocation or
	/// VideoIdMissing or NoAdFound.</para>
	/// </remarks>
	public enum CBImpressionError
	{
		/// <summary>
		/// An internal error occurred. This could be anything from an SDK bug
		/// to an ad structure error.
		/// </summary>
		Internal = 0,
		
		/// <summary>
		/// The app isn't connected to the internet.
		/// </summary>
		InternetUnavailable = 1,
		
		/// <summary>
		/// There are too many HTTP connections opened right now.
		/// </summary>
		TooManyConnections = 2,

		/// <summary>
		/// The ad's orientation doesn't match the app's.
		/// </summary>
		WrongOrientation = 3,

		/// <summary>
		/// The app returned NO from
		/// <paramref name="Chartboost.ShouldRequestInterstitialsInFirstSession"/>
		/// and it's the user's session 0.
		/// </summary>
		FirstSessionInterstitialsDisabled = 4,

		/// <summary>
		/// We couldn't fetch the ad (from disk or network).
		/// </summary>
		NetworkFailure = 5,

		/// <summary>
		/// The server had no ads for this user at this time.
		/// </summary>
		NoAdFound = 6,

		/// <summary>
		/// An impression is already visible.
		/// </summary>
		ImpressionAlreadyVisible = 8,

		/// <summary>
		/// No host <code>Activity</code> could be found.
		/// </summary>
		NoHostActivity = 9,

		/// <summary>
		/// The user touched outside the ad bounds, causing it to close.
		/// </summary>
		UserCancellation = 10,

		/// <summary>
		/// A URI was provided that couldn't be handled by the application.
		/// </summary>
		InvalidLocation = 11,

		/// <summary>
		/// A video is currently unavailable.
		/// </summary>
		VideoUnAvailable = 12,
		
		/// <summary>
		/// A the video is missing from the cache.
		/// </summary>
		VideoIdMissing = 13,

		/// <summary>
		/// The video player had some kind of error.
		/// </summary>
		ErrorPlayingVideo = 14,

		/// <summary>
		/// The Chartboost server didn't send a valid response.
		/// </summary>
		InvalidResponse = 15,

		/// <summary>
		/// An error occurred while downloading
		/// </summary>
		AssetsDownloadFailure = 16,

		/// <summary>
		/// An error occurred while creating the view
		/// </summary>
		ErrorCreatingView = 17,

		/// <summary>
		/// An error occurred while displaying the view
		/// </summary>
		ErrorDisplayingView = 18
	}
}
