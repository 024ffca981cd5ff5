using System;

namespace PriveLio.Promotion
{
	/// <summary>
	/// A video ad of one ad network, available once its network has a video ready.
	/// </summary>
	public abstract class VideoAd
	{
		public static VideoAd Create(string adNetwork, string key1, string key2)
		{
			if(adNetwork == "Chartboost")
				return new ChartboostVideoAdImpl(key1, key2);
			return null;
		}

		public abstract bool IsAvailable();
		public abstract void Show(string zone, Action<bool> onClose);
	}
}
