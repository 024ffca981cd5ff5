/*
 * Wraps AdMob interstitials so that each load creates a fresh ad and each show ends by destroying
 * it. OnLoad must run and succeed before OnShow, which asserts a loaded ad. Clearing the field on
 * failure or on close keeps OnLoad's assertion true for the next cycle.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;
using PriveLio.Diagnostics;

namespace PriveLio.Promotion
{
	public class AdMobInterstitialImpl : Interstitial
	{
		InterstitialAd admob;
		string interstitialKey;
		
		public AdMobInterstitialImpl(string key)
		{
			interstitialKey = key;
		}

		protected override void OnLoad (Action<bool> callback)
		{
			Debugger.Assert(admob == null);
			admob = new InterstitialAd(interstitialKey);

			if(callback != null) {
				admob.AdLoaded += (object sender, EventArgs parm)=>{
					callback(true);
				};

				admob.AdFailedToLoad += (object sender, AdFailedToLoadEventArgs parm)=>{
					admob.Destroy();
					admob = null;

					callback(false);
				};

			}

			admob.LoadAd(CreateAdRequest());
		}

		protected override void OnShow (Action onShown, Action onClose)
		{
			// Shared by the three handlers so the impression is logged once, by leaving the app or
			// by closing, whichever comes first after opening.
			bool isOpened = false;
			Debugger.Assert(admob != null);
			Debugger.Assert(admob.IsLoaded());

			admob.AdOpened 			+= (object sender, EventArgs parm) => { isOpened = true; onShown(); };
			admob.AdClosed 			+= (object sender, EventArgs parm) => { if(isOpened) {SendImpressionLog(false); isOpened = false;} admob.Destroy(); admob = null; onClose();};
			admob.AdLeftApplication += (object sender, EventArgs parm) => { if(isOpened){ SendImpressionLog(true); isOpened = false; } };


			admob.Show();
		}

		AdRequest CreateAdRequest()
		{
			return new AdRequest.Builder().Build();
		}
	}
}
