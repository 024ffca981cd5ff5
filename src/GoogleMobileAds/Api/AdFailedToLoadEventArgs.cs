namespace GoogleMobileAds.Api
{
	using System;
	using GoogleMobileAds.Common;

	/// <summary>
	/// Argument passed to AdFailedToLoad event.
	/// </summary>
	public class AdFailedToLoadEventArgs : EventArgs
	{
		/// <summary>
		/// Gets a message describing the request error.
		/// </summary>
		public string Message { get; set; }
	}
}
