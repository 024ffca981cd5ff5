// Stands in for the Google Mobile Ads plugin's API (GoogleMobileAds.Api): BannerView, InterstitialAd, AdRequest and
// AdSize hand each call to the platform client from GoogleMobileAdsClientFactory and raise the client's events.
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api {

	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest {
		public class Builder {
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdEvents : IAdListener {
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;

		void Fire(EventHandler<EventArgs> handler) { if (handler != null) handler(this, EventArgs.Empty); }
		void IAdListener.FireAdLoaded() { Fire(AdLoaded); }
		void IAdListener.FireAdFailedToLoad(string message) {
			if (AdFailedToLoad != null) AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = message });
		}
		void IAdListener.FireAdOpened() { Fire(AdOpened); }
		void IAdListener.FireAdClosing() { }
		void IAdListener.FireAdClosed() { Fire(AdClosed); }
		void IAdListener.FireAdLeftApplication() { Fire(AdLeftApplication); }
	}

	public class BannerView : AdEvents {
		IGoogleMobileAdsBannerClient client;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
			client = GoogleMobileAdsClientFactory.GetGoogleMobileAdsBannerClient(this);
			client.CreateBannerView(adUnitId, adSize, position);
		}

		public void LoadAd(AdRequest request) { client.LoadAd(request); }
		public void Show() { client.ShowBannerView(); }
		public void Hide() { client.HideBannerView(); }
		public void Destroy() { client.DestroyBannerView(); }
		public static int GetBannerHeightInPixel() { return GoogleMobileAdsClientFactory.GetBannerHeightInPixel(AdSize.SmartBanner); }
	}

	public class InterstitialAd : AdEvents {
		IGoogleMobileAdsInterstitialClient client;

		public InterstitialAd(string adUnitId) {
			client = GoogleMobileAdsClientFactory.GetGoogleMobileAdsInterstitialClient(this);
			client.CreateInterstitialAd(adUnitId);
		}

		public void LoadAd(AdRequest request) { client.LoadAd(request); }
		public bool IsLoaded() { return client.IsLoaded(); }
		public void Show() { client.ShowInterstitial(); }
		public void Destroy() { client.DestroyInterstitial(); }
	}
}

namespace GoogleMobileAds.Common {
	internal interface IGoogleMobileAdsInterstitialClient {
		void CreateInterstitialAd(string adUnitId);
		void LoadAd(GoogleMobileAds.Api.AdRequest request);
		bool IsLoaded();
		void ShowInterstitial();
		void DestroyInterstitial();
	}
}
