// Stands in for the Chartboost SDK (rewarded video ads, the device side): a video is cached a moment after it is asked
// for (refused offline or without an app id), plays when shown and is closed by the player after a while; log lines.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK {

	public class Chartboost {
		public event Action<string, CBImpressionError> DidFailToLoadRewardedVideo;
		public event Action<string> DidCacheRewardedVideo;
		public event Action<string> DidCloseRewardedVideo;

		string appId;
		HashSet<string> cached = new HashSet<string>();

		public Chartboost(string appId, string appSignature) {
			this.appId = appId;
			Debug.Log("Chartboost started for app " + appId);
		}

		public void CacheRewardedVideo(string location) {
			Debug.Log("Chartboost caching a video for " + location);
			AdDevice.After(AdDevice.LoadSeconds, () => {
				string error = AdDevice.LoadError(appId);
				if (error != null) {
					Debug.Log("Chartboost video for " + location + " failed: " + error);
					if (DidFailToLoadRewardedVideo != null)
						DidFailToLoadRewardedVideo(location, Application.internetReachability == NetworkReachability.NotReachable ? CBImpressionError.InternetUnavailable : CBImpressionError.Internal);
					return;
				}
				cached.Add(location);
				Debug.Log("Chartboost video cached for " + location);
				if (DidCacheRewardedVideo != null) DidCacheRewardedVideo(location);
			});
		}

		public bool HasRewardedVideo(string location) { return cached.Contains(location); }

		public void ShowRewardedVideo(string location) {
			if (!cached.Remove(location)) return;
			Debug.Log("Chartboost video playing at " + location);
			AdDevice.After(AdDevice.ShowSeconds, () => {
				Debug.Log("Chartboost video closed at " + location);
				if (DidCloseRewardedVideo != null) DidCloseRewardedVideo(location);
			});
		}
	}
}
