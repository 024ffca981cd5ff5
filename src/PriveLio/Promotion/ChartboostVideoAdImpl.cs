/*
 * Rewarded video ads through one Chartboost instance shared in Context. The constructor starts
 * caching a video and reports the cache result through loadCallback. Show plays the video, and
 * OnClose passes the close to the caller and caches the next video.
 */
using UnityEngine;
using System;
using ChartboostSDK;

namespace PriveLio.Promotion
{
	public class ChartboostVideoAdImpl : VideoAd
	{
		const string location = "Default";
		Chartboost chartboost;
		Action<bool> closeCallback;

		public ChartboostVideoAdImpl(string appId, string appSignature, Action<bool> loadCallback)
		{
			// The shared instance is created only once and reused by later objects.
			if(Context.ChartBoost == null)
				Context.ChartBoost = new Chartboost(appId, appSignature);
			chartboost = Context.ChartBoost;
			chartboost.DidFailToLoadRewardedVideo += (loc, error) => {
				Debug.LogWarning("ChartboostVideoAdImpl: no video at " + loc + ": " + error);
				Platform.SafeCallback(loadCallback, false);
			};
			chartboost.DidCacheRewardedVideo += (loc) => Platform.SafeCallback(loadCallback, true);
			chartboost.DidCloseRewardedVideo += OnClose;
			chartboost.CacheRewardedVideo(location);
		}

		public override bool IsAvailable()
		{
			// closeCallback is non-null exactly while a video is showing, so no second video can
			// start then.
			return closeCallback == null && chartboost.HasRewardedVideo(location);
		}

		public override void Show(string zone, Action<bool> onClose)
		{
			if(!IsAvailable()) {
				if(onClose != null)
					onClose(false);
				return;
			}
			// A null onClose becomes a no-op so that the showing state still holds.
			closeCallback = onClose ?? ((success) => {});
			Debug.Log("ChartboostVideoAdImpl: video in zone " + zone);
			chartboost.ShowRewardedVideo(location);
		}

		void OnClose(string loc)
		{
			Action<bool> callback = closeCallback;
			// Cleared before the callback runs, so the callback can show another video.
			closeCallback = null;
			// The next video is cached as soon as one is closed.
			chartboost.CacheRewardedVideo(location);
			// A close is always reported as true.
			if(callback != null)
				Platform.SafeCallback(callback, true);
		}
	}
}
