// Stands in for the device under the ad SDKs (GoogleMobileAds.Android clients, Chartboost): the ad network's answer
// comes a moment later on the engine's frames, and a shown ad is closed by the player after a while.
using System;
using UnityEngine;

internal static class AdDevice {
	public const float LoadSeconds = 1f;
	public const float ShowSeconds = 3f;

	public static void After(float seconds, Action action) {
		float at = Time.realtimeSinceStartup + seconds;
		Action tick = null;
		tick = () => {
			if (Time.realtimeSinceStartup < at) return;
			Engine.OnFrame -= tick;
			action();
		};
		Engine.OnFrame += tick;
	}

	// Why the network would refuse a request, or null when it serves one.
	public static string LoadError(string unitId) {
		if (Application.internetReachability == NetworkReachability.NotReachable) return "Network Error";
		if (string.IsNullOrEmpty(unitId)) return "Invalid request: no ad unit id";
		return null;
	}
}
