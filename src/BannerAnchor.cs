using UnityEngine;

/// <summary>
/// Keeps the screen's edge free while a banner is up. Turning it off hides the banner shown.
/// </summary>
public static class BannerAnchor {
	static bool bannerActive;

	public static bool BannerActive {
		get { return bannerActive; }
		set {
			if(bannerActive == value)
				return;
			bannerActive = value;
			Debug.Log(value ? "BannerAnchor: " + AdManager.GetBannerHeightInPixel() + " px kept for the banner" : "BannerAnchor: banner space released");
			if(!value && PriveLio.Context.BADManager != null && PriveLio.Context.BADManager.CurrentBanner != null)
				PriveLio.Context.BADManager.CurrentBanner.Hide();
		}
	}
}
