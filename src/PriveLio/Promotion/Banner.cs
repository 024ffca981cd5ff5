using UnityEngine;
using System;

namespace PriveLio.Promotion
{
	/// <summary>
	/// A banner of one ad network. Create picks the network's class and asks for the banner at once;
	/// it appears when its load ends.
	/// </summary>
	public abstract class Banner
	{
		public static bool EnableImpressionLog = true;

		protected bool visible;
		protected bool destroyed;

		public static Banner Create(string adNetwork, string key1, string key2, Action<bool> callback)
		{
			Banner banner = null;
			if(adNetwork == "AdMob")
				banner = new AdMobBannerImpl(true, key1, callback);
			if(banner != null)
				banner.Show();
			return banner;
		}

		public void Show()
		{
			if(destroyed)
				return;
			OnShow();
			visible = true;
			BannerAnchor.BannerActive = true;
		}

		public void Hide()
		{
			if(destroyed)
				return;
			OnHide();
			visible = false;
			BannerAnchor.BannerActive = false;
		}

		public void Destroy()
		{
			if(destroyed)
				return;
			Hide();
			OnDestroy();
			destroyed = true;
		}

		protected abstract int GetBannerHeightInPixelImpl();
		protected abstract void OnShow();
		protected abstract void OnHide();
		protected abstract void OnDestroy();
	}
}
