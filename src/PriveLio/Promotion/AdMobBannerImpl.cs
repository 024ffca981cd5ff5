/*
 * Wraps one AdMob smart banner, placed at the top or bottom of the screen, in the Banner base
 * class. The constructor subscribes five handlers and starts loading at once, and the load result
 * reaches the caller's callback at most once. Show and hide requests are forwarded according to
 * the base class's visible flag. OnDestroy unsubscribes every handler before destroying the view.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;
using PriveLio.Diagnostics;

namespace PriveLio.Promotion
{
	public class AdMobBannerImpl : Banner
	{
		BannerView admob;
		/// <summary>
		/// Cleared after its first call, so later load or failure events don't report again.
		/// </summary>
		Action<bool> loadCallback;
		/// <summary>
		/// Set on the first successful load; decides whether a later failure destroys the view.
		/// </summary>
		bool isLoaded;

		public AdMobBannerImpl(bool bannerOnBottom, string adMobId, Action<bool> callback)
		{
			loadCallback = callback;

			this.admob = new BannerView(
				adMobId, AdSize.SmartBanner,
				(bannerOnBottom == true) ? AdPosition.Bottom : AdPosition.Top);
			
			admob.AdLoaded += OnAdLoaded;
			admob.AdFailedToLoad += OnAdFailedToLoad;
			admob.AdOpened += OnAdOpened;
			admob.AdClosed += OnAdClosed;
			admob.AdLeftApplication += OnAdLeftApplication;

			admob.LoadAd(CreateAdRequest());

		}

		protected override int GetBannerHeightInPixelImpl ()
		{
			return BannerView.GetBannerHeightInPixel();
		}

		protected override void OnShow ()
		{
			Debugger.Assert(admob != null);
			// Forwards only when the base class does not yet count the banner as visible.
			if(!visible)
				admob.Show();
		}

		protected override void OnDestroy ()
		{
			Debugger.Assert(admob != null);
			
			admob.AdLoaded -= OnAdLoaded;
			admob.AdFailedToLoad -= OnAdFailedToLoad;
			admob.AdOpened -= OnAdOpened;
			admob.AdClosed -= OnAdClosed;
			admob.AdLeftApplication -= OnAdLeftApplication;
			
			admob.Destroy();
			// Cleared so the assertions in later calls catch use after destruction.
			admob = null;
		}

		protected override void OnHide ()
		{
			Debugger.Assert(admob != null);
			if(visible)
				admob.Hide();
		}

		AdRequest CreateAdRequest()
		{
			return new AdRequest.Builder().Build();
		}

		void OnAdLoaded(object sender, EventArgs args) {
			Debugger.Assert(admob != null, "bannerview null");
			Debugger.Assert(sender == admob, "sender not match");
			isLoaded = true;
			
			// Covers a show that was requested before the ad finished loading.
			if(visible)
				admob.Show();
			
			if(loadCallback != null) {
				Platform.SafeCallback(loadCallback, true);
				loadCallback = null;
			}
		}
		void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {

			// A failure reaches the callback only if nothing was reported before, since a success
			// clears the callback too.
			if(loadCallback != null) {
				Platform.SafeCallback(loadCallback, false);
				loadCallback = null;
			}

			Debugger.Assert(admob != null, "bannerview null");
			Debugger.Assert(sender == admob, "sender not match");
			
			// A failure after an earlier successful load keeps the existing view. Only a view that
			// never loaded is destroyed, and the banner counts as destroyed so it is not used again.
			if(!isLoaded) {
				admob.Destroy();
				destroyed = true;
			}
			Debug.LogWarning("AdMobBannerImpl.OnAdFailedToLoad : " + args.Message);
		}
		void OnAdOpened(object sender, EventArgs args) {
			Debugger.Assert(admob != null, "bannerview null");
			Debugger.Assert(sender == admob, "sender not match");
		}
		void OnAdClosed(object sender, EventArgs args) {
			Debugger.Assert(admob != null, "bannerview null");
			Debugger.Assert(sender == admob, "sender not match");
		}
		void OnAdLeftApplication(object sender, EventArgs args) {
			Debugger.Assert(admob != null, "bannerview null");
			Debugger.Assert(sender == admob, "sender not match");
			
			// Leaving the app through the banner counts as an impression, logged only when the
			// shared flag allows it.
			if(Banner.EnableImpressionLog)
				DWATTHelper.logEvent("impression", "banner", "AdMob", "1");
		}
	}
}
