using System;

namespace PriveLio.Promotion
{
	/// <summary>
	/// A video ad of one ad network, available once its network has a video ready; callback hears
	/// each load's result.
	/// </summary>
	public abstract class VideoAd
	{
		public static VideoAd Create(string adNetwork, string key1, string key2, Action<bool> callback)
		{
			if(adNetwork == "Chartboost")
				return new ChartboostVideoAdImpl(key1, key2, callback);
			return null;
		}

		public abstract bool IsAvailable();
		public abstract void Show(string zone, Action<bool> onClose);
	}
}
