/*
 * Runs the host with scripted taps and waits, pointing AD_CONFIG_URL at a local configuration
 * server on a port found free just before each run. The server counts its requests, so a test can
 * tell whether the configuration came from the network or from the prefs cache. Config, Zone and
 * Order build the single-quoted JSON configurations that some tests serve instead of the shipped
 * file. Assertions match the ad log lines in the output, sometimes counted per segment between
 * user actions. One test drives the ad manager in-process, with a popup of its own on top that
 * records the status messages it receives.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static HostRun;

/// <summary>
/// Ads: through the host, with the stand-in ad-configuration server on a free port of this machine.
/// </summary>
public class AdsTests {
	/// <summary>
	/// The log line of an interstitial from the shipped configuration; counting it tells how many
	/// ads a step produced.
	/// </summary>
	const string Interstitial = "AdMob interstitial admob-interstitial-1 opened";
	/// <summary>
	/// Enters Arcade and backs out, then waits so that an ad opened on leaving has time to show
	/// before the next step.
	/// </summary>
	const string PlayAndLeave = "tap Arcade\nwait 2\ntap Back\nwait 6\n";

	/// <summary>
	/// Binding to port 0 lets the OS choose an unused port; the listener is stopped before
	/// returning so the configuration server can bind that port.
	/// </summary>
	static int FreePort() {
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	// Runs the host with AD_CONFIG_URL on this machine; the server serves config (null: the shipped file) unless serve is false.
	static string Run(string script, string config = null, string prefs = null, bool serve = true) {
		// Every run gets its own port, so consecutive runs never share an address.
		string url = "http://127.0.0.1:" + FreePort() + "/";
		// With serve false nothing listens, so the host's fetch fails, as NoConfigurationNoAd
		// expects.
		if (serve) AdConfigServer.Start(url, config);
		try {
			return HostRun.Run(script, prefs, new Dictionary<string, string> { { "AD_CONFIG_URL", url + "ad_manager.php" } });
		} finally {
			if (serve) AdConfigServer.Stop();
		}
	}

	// Orders: AdMob interstitial / banner by unit id, a Chartboost video; zones entered ("in") by condition.
	static string Config(string zones, string orders, string intervals = "'intervalSec':[40]") {
		// Trailing commas appended by Zone and Order are trimmed so the concatenated lists form
		// valid arrays; resumeExpire and the empty zoneGroup are the same in every built
		// configuration.
		return "{'resumeExpire':60," + intervals + ",'zoneGroup':[],'zone':[" + zones.TrimEnd(',') + "],'order':[" + orders.TrimEnd(',') + "]}";
	}
	static string Zone(string condition, string orders) {
		// Each space-separated "id:weight" becomes one explicitOrder entry, so "bad:1000 good:1"
		// yields two entries weighted 1000 and 1; the zone id equals its condition, and every zone
		// is enabled with trigger "in".
		return "{'id':'" + condition + "','condition':'" + condition + "','trigger':'in','enable':1,'explicitOrder':["
			+ string.Join(",", orders.Split(' ').Select(o => "{'orderId':'" + o.Split(':')[0] + "','weight':" + o.Split(':')[1] + "}")) + "]},";
	}
	static string Order(string id, string type, string key, int enable = 1) {
		// The network follows from the type: VideoAd gets one network, every other type the other;
		// key1 carries the unit id that the log lines echo.
		return "{'id':'" + id + "','adType':'" + type + "','adNetwork':'" + (type == "VideoAd" ? "Chartboost" : "AdMob")
			+ "','key1':'" + key + "','enable':" + enable + "},";
	}

	[Fact]
	public void ConfigurationFetchedAndCachedStartAdBannerGrowingIntervalResume() {
		// One prefs file is shared by both runs, so the second run finds the configuration the
		// first one cached.
		var prefs = HostRun.NewPrefs();
		// Start ad at ~2 s; then the interval is 80 s, and 160 s after the next ad.
		var output = Run("wait 8\ntap Close\nwait 1\n" + PlayAndLeave + "wait 70\n" + PlayAndLeave + "wait 90\n" + PlayAndLeave
			+ "away 90\nwait 8\n", null, prefs);
		// A single request over the whole first run, resume included, so the configuration is
		// fetched once.
		Assert.Equal(1, AdConfigServer.Requests);
		Assert.Contains("BMAdconfiguration", File.ReadAllText(prefs));
		Assert.Contains("AdMob banner admob-banner-1 shown", output);
		// The first line starting with "[" must come before the first interstitial line; if there
		// is no interstitial, IndexOf returns -1 and the range check fails.
		int locked = output.IndexOf("\n[");
		Assert.InRange(locked, 0, output.IndexOf(Interstitial));
		Assert.Contains("AdMob interstitial admob-interstitial-1 closed", output);
		// Ads shown: at start, leaving Arcade thrice (before 80 s, after 80 s, before 160 s more), on resume.
		var shows = Regex.Split(output, "> tap Back|> away").Select(part => Count(part, Interstitial) + Count(part, "Chartboost video playing"));
		Assert.Equal(new[] { 1, 0, 1, 0, 1 }, shows);

		// The same prefs with the server running but unasked: ads still show, loaded from the
		// cached configuration alone.
		output = Run("wait 8\n", null, prefs);
		Assert.Equal(0, AdConfigServer.Requests);
		Assert.Contains(Interstitial, output);
	}

	/// <summary>
	/// Never called in this file; these methods are reached by name, so their names must match the
	/// messages the ad manager sends.
	/// </summary>
	class Receiver : MonoBehaviour {
		/// <summary>
		/// Static so the test can read it after the popup is gone.
		/// </summary>
		public static List<string> got = new List<string>();
		void InterstitialOpened() { got.Add("opened"); }
		void InterstitialClosed() { got.Add("closed"); }
	}

	// In-process: the ad manager alone, and a popup of the test's own on top to hear the status messages.
	[Fact]
	public void InterstitialOpenedAndClosedReachTheTopPopup() {
		string url = "http://127.0.0.1:" + FreePort() + "/";
		AdConfigServer.Start(url);
		try {
			// The URL is set before the manager is created; the engine is then reset and the
			// platform initialised before anything is loaded.
			AdManager.configurationURL = url + "ad_manager.php";
			Engine.Reset();
			PriveLio.Platform.Init();
			// Registering the builder lets Scene.ShowPopup create the popup by name.
			Application.RegisterLevel("AdStatusPopup", () => new GameObject("AdStatusPopup").AddComponent<Receiver>());
			AdManager ads = null;
			// ads is assigned inside the load callback, so StartAdManager can only run after Load.
			Engine.Load(() => ads = new GameObject("Ads").AddComponent<AdManager>());
			ads.StartAdManager();
			// Shown after starting, so this popup is on top when the start interstitial opens and
			// closes during the seven-unit run.
			Scene.ShowPopup("AdStatusPopup");
			Engine.Run(7);
			Scene.ClosePopup();
			ads.DestroyAdManager();
		} finally {
			AdConfigServer.Stop();
		}
		// Asserted after finally, so the server is stopped even when the engine throws.
		Assert.Equal(new[] { "opened", "closed" }, Receiver.got);
	}

	[Fact]
	public void NoConfigurationNoAd() {
		// Nothing serves the URL, so the load logs an error and no ad network is touched.
		var output = Run("wait 8\n", serve: false);
		Assert.Contains("AdManager.LoadServerConfiguration error", output);
		Assert.DoesNotContain("AdMob", output);

		// A wallet that already holds all_packages: the manager wakes but never requests a
		// configuration and shows no ad.
		output = Run("wait 8\n", null, Prefs("wallet_inventory", "[\"all_packages\",1]"));
		Assert.Contains("AdManagerAwake", output);
		Assert.Equal(0, AdConfigServer.Requests);
		Assert.DoesNotContain("AdMob", output);
	}

	[Fact]
	public void ZoneMatchesSceneTriggerAndEnabled() {
		// Parses the shipped configuration directly, without the host.
		var config = JsonFx.Json.JsonReader.Deserialize<AdManager.AdConfiguration>(AdConfigServer.Configuration());
		Assert.Equal(new[] { "z1", "z2" }, config.IsConditionMatch("start", true).Select(z => z.id));
		// The flag splits zones of one condition: ArcadePlayScene matches z4 and z5 only when it
		// is false.
		Assert.Equal(new[] { "z4", "z5" }, config.IsConditionMatch("ArcadePlayScene", false).Select(z => z.id));
		Assert.Empty(config.IsConditionMatch("ArcadePlayScene", true));
		// Disabling zone[3] removes z4 from the matches, so disabled zones are skipped.
		config.zone[3].enable = 0;
		Assert.Equal(new[] { "z5" }, config.IsConditionMatch("ArcadePlayScene", false).Select(z => z.id));
	}

	[Fact]
	public void FailedBannerFallsBackAndDisabledOrderIsNeverPicked() {
		// With weight 1000 "bad" is the likely pick, but its empty key fails to load and the
		// banner falls back to "good"; the disabled video, weighted 100 against 1, is never picked
		// on resume.
		var config = Config(Zone("start", "bad:1000 good:1") + Zone("resume", "video:100 ad:1"),
			Order("bad", "Banner", "") + Order("good", "Banner", "banner-good") + Order("video", "VideoAd", "cb", 0) + Order("ad", "Interstitial", "ad"));
		var output = Run("wait 8\naway 90\nwait 8\n", config);
		// The double space comes from the empty unit id.
		Assert.Contains("AdMob banner  failed to load", output);
		Assert.Contains("AdMob banner banner-good shown", output);
		Assert.Contains("AdMob interstitial ad opened", output);
		Assert.DoesNotContain("Chartboost video playing", output);
	}

	[Fact]
	public void StartVideoPlaysOnceCachedAndServerConfigurationOverAnExpiredCacheGetsItsAds() {
		// A start zone holding only a video order makes the video play at start.
		var output = Run("wait 8\n", Config(Zone("start", "video:1"), Order("video", "VideoAd", "cb")));
		Assert.Contains("Chartboost video playing", output);

		// Ads were loaded from the expired cached copy before the server's answer replaced it.
		var config = Config(Zone("PackageScene", "ad:1"), Order("ad", "Interstitial", "ad"), "'intervalSec':[1]");
		// The cached copy expired an hour ago: ads still load from it, and the single request then
		// replaces it. intervalSec 1 lets the ad open right after PackageScene is entered.
		output = Run("wait 3\ntap Classic\nwait 6\n", config, Prefs("BMAdconfiguration", config, "BMAdconfExpireDate", System.DateTime.Now.AddHours(-1).ToString()));
		Assert.Equal(1, AdConfigServer.Requests);
		Assert.Contains("AdMob interstitial ad opened", output);
	}

	[Theory]
	[InlineData(0, 0)]
	[InlineData(5, 1)]
	public void IntervalTableChosenByExposureCount(int exposed, int shows) {
		// Two interval tables keyed by impressCnt: with 0 exposures no ad opens by the tap at
		// about 25 s, since the 1000 s table applies; with 5, past 3 and under 100, the 20 s table
		// allows one.
		var config = Config(Zone("PackageScene", "ad:1"), Order("ad", "Interstitial", "ad"),
			"'customIntervalSecInfo':[{'impressCnt':3,'customIntervalSec':[1000]},{'impressCnt':100,'customIntervalSec':[20]}]");
		var output = Run("wait 25\ntap Classic\nwait 6\n", config, Prefs("totalAdExposedCount", exposed.ToString()));
		// The ad loads in both cases; only whether it opens depends on the chosen interval.
		Assert.Contains("AdMob interstitial ad loaded", output);
		Assert.Equal(shows, Count(output, "AdMob interstitial ad opened"));
	}
}
