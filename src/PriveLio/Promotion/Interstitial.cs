/*
 * Base class for full-screen ads. It keeps the loading, loaded and showing flags, and leaves the
 * network work to a subclass's OnLoad and OnShow.
 */
using UnityEngine;
using System;

namespace PriveLio.Promotion
{
	/// <summary>
	/// A full-screen ad of one ad network: loaded, then shown once; a shown ad must be loaded again.
	/// </summary>
	public abstract class Interstitial
	{
		string adNetwork;
		bool loading;
		bool loaded;
		bool showing;

		public static Interstitial Create(string adNetwork, string key1, string key2)
		{
			// Only "AdMob" is known; any other network name returns null.
			Interstitial interstitial = null;
			if(adNetwork == "AdMob")
				interstitial = new AdMobInterstitialImpl(key1);
			if(interstitial != null)
				interstitial.adNetwork = adNetwork;
			return interstitial;
		}

		public bool IsLoaded {
			// loaded stays true during the show, so IsLoaded also checks showing.
			get { return loaded && !showing; }
		}

		public bool IsLoadable {
			get { return !loading && !loaded && !showing; }
		}

		public void Load(Action<bool> callback)
		{
			// A call made while loading, loaded or showing does nothing, and its callback is never
			// called.
			if(!IsLoadable)
				return;
			loading = true;
			OnLoad((success) => {
				loading = false;
				loaded = success;
				if(callback != null)
					callback(success);
			});
		}

		public void Show(string zone, Action<bool> onClose)
		{
			// An ad that is not loaded reports false at once.
			if(!IsLoaded) {
				if(onClose != null)
					onClose(false);
				return;
			}
			showing = true;
			OnShow(() => {
				Debug.Log("Interstitial " + adNetwork + " shown in zone " + zone);
			}, () => {
				showing = false;
				// Closing clears loaded, so the next Show needs a new Load.
				loaded = false;
				if(onClose != null)
					onClose(true);
			});
		}

		protected void SendImpressionLog(bool leftApplication)
		{
			// leftApplication is logged as "1" or "0".
			DWATTHelper.logEvent("impression", "interstitial", adNetwork, leftApplication ? "1" : "0");
		}

		protected abstract void OnLoad(Action<bool> callback);
		protected abstract void OnShow(Action onShown, Action onClose);
	}
}
