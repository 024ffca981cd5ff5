// Stands in for the Google Mobile Ads plugin's Android clients (the device side): a request is answered a moment
// later (refused offline or without an ad unit id), a shown interstitial opens and the player closes it after a while,
// a smart banner's height follows the screen. Each step prints a log line.
using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Android {

	/// <summary>A request answered a moment later: loaded, or refused with the network's reason.</summary>
	internal static class AndroidAdRequest {
		public static void Load(string ad, string adUnitId, IAdListener listener, System.Func<bool> destroyed, System.Action loaded) {
			Debug.Log(ad + " loading");
			AdDevice.After(AdDevice.LoadSeconds, () => {
				if (destroyed()) return;
				string error = AdDevice.LoadError(adUnitId);
				if (error != null) {
					Debug.Log(ad + " failed to load: " + error);
					listener.FireAdFailedToLoad(error);
					return;
				}
				Debug.Log(ad + " loaded");
				loaded();
				listener.FireAdLoaded();
			});
		}
	}

	internal class AndroidBannerClient : IGoogleMobileAdsBannerClient {
		IAdListener listener;
		string adUnitId;
		AdPosition position;
		bool loaded, shown, destroyed;

		public AndroidBannerClient(IAdListener listener) { this.listener = listener; }

		public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position) {
			this.adUnitId = adUnitId;
			this.position = position;
			Debug.Log("AdMob banner " + adUnitId + " created at " + position);
		}

		public void LoadAd(AdRequest request) {
			AndroidAdRequest.Load("AdMob banner " + adUnitId, adUnitId, listener, () => destroyed, () => {
				loaded = true;
				if (shown) LogShown();
			});
		}

		void LogShown() { Debug.Log("AdMob banner " + adUnitId + " shown at " + position + ", " + GetBannerHeightInPixel(AdSize.SmartBanner) + " px high"); }

		public void ShowBannerView() {
			if (destroyed || shown) return;
			shown = true;
			if (loaded) LogShown();
		}

		public void HideBannerView() {
			if (destroyed || !shown) return;
			shown = false;
			if (loaded) Debug.Log("AdMob banner " + adUnitId + " hidden");
		}

		public void DestroyBannerView() {
			if (destroyed) return;
			destroyed = true;
			Debug.Log("AdMob banner " + adUnitId + " destroyed");
		}

		// A smart banner is 32, 50 or 90 dp high by the screen's height in dp, as wide as the screen.
		public static int GetBannerHeightInPixel(AdSize adSize) {
			float density = Screen.dpi > 0 ? Screen.dpi / 160f : 1f;
			float heightDp = Screen.height / density;
			int bannerDp = heightDp <= 400 ? 32 : heightDp <= 720 ? 50 : 90;
			return Mathf.RoundToInt(bannerDp * density);
		}
	}

	internal class AndroidInterstitialClient : IGoogleMobileAdsInterstitialClient {
		IAdListener listener;
		string adUnitId;
		bool loaded, destroyed;

		public AndroidInterstitialClient(IAdListener listener) { this.listener = listener; }

		public void CreateInterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request) {
			AndroidAdRequest.Load("AdMob interstitial " + adUnitId, adUnitId, listener, () => destroyed, () => { loaded = true; });
		}

		public bool IsLoaded() { return loaded && !destroyed; }

		public void ShowInterstitial() {
			if (!IsLoaded()) return;
			loaded = false;
			Debug.Log("AdMob interstitial " + adUnitId + " opened");
			listener.FireAdOpened();
			AdDevice.After(AdDevice.ShowSeconds, () => {
				Debug.Log("AdMob interstitial " + adUnitId + " closed");
				listener.FireAdClosing();
				listener.FireAdClosed();
			});
		}

		public void DestroyInterstitial() { destroyed = true; }
	}
}
