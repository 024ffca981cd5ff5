// Stand-in for Unity's Social API over the platform's sign-in and achievements service: the local user signs in at
// once, reported progress is recorded per achievement, and the achievements screen is printed.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {

	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine {

	public static class Social {

		class LocalUser : ILocalUser {
			bool signedIn;
			public bool authenticated { get { return signedIn; } }
			public void Authenticate(Action<bool> callback) {
				if (!signedIn) Debug.Log("social: local user signed in");
				signedIn = true;
				if (callback != null) callback(true);
			}
		}

		static readonly ILocalUser user = new LocalUser();
		static readonly SortedDictionary<string, double> progress = new SortedDictionary<string, double>();

		public static ILocalUser localUser { get { return user; } }

		/// <summary>Records the progress (the highest reported) of a signed-in user; fails when no one is signed in.</summary>
		public static void ReportProgress(string achievementID, double value, Action<bool> callback) {
			bool ok = user.authenticated;
			if (ok) {
				double old;
				progress[achievementID] = progress.TryGetValue(achievementID, out old) ? Math.Max(old, value) : value;
				Debug.Log("social: progress " + achievementID + " " + value);
			}
			if (callback != null) callback(ok);
		}

		public static void ShowAchievementsUI() {
			var lines = new List<string>();
			foreach (var p in progress) lines.Add(p.Key + " " + p.Value + "%");
			Debug.Log("social: achievements [" + string.Join(", ", lines) + "]");
		}
	}
}
