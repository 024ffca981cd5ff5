/*
 * Schedules and shows interstitial, video and banner ads from a JSON configuration. The
 * configuration is cached in PlayerPrefs and fetched again from a server once the stored expiry
 * has passed. Awake loads the cached copy and may start the fetch. After StartAdManager enables
 * the manager, Update creates ad instances, picks one zone per zone group, shows the "start" zone
 * once and reloads due orders every 30 seconds. ShowAd matches zones by scene and trigger,
 * DisplayAd draws an order by weight among ready ones, and DisplayAdByInstance shows it and moves
 * the spacing schedule forward. Spacing comes from adIntervalSec at adIndex, measured from the
 * static show times.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using JsonFx.Json;

public class AdManager : MonoBehaviour {
	/// <summary>
	/// Deserialized by JsonFx from the configuration JSON; fields marked JsonIgnore are runtime
	/// state only, and the enable flags of zones and orders are rewritten while the game runs.
	/// </summary>
	public class AdConfiguration {
		/// <summary>
		/// A tier of the interval schedule: the first tier whose impressCnt exceeds the lifetime
		/// exposure count is used, else the last one. With tiers at 5 and 20 and a count of 7, the
		/// second applies; with 25 it is the last.
		/// </summary>
		public class CustomIntervalSecInfo {
			public int impressCnt;
			public float[] customIntervalSec;
		}
		
		public class Zone {
			public string id;
			public string name;
			public string group;
			public string condition;
			/// <summary>
			/// Only the value "in" makes a zone match on entering; any other value matches on
			/// leaving.
			/// </summary>
			public string trigger;
			/// <summary>
			/// The filters are used only when explicitOrder is null: every type and network pair is
			/// looked up through GetOrderId.
			/// </summary>
			public string[] adNetworkFilter;
			public string[] adTypeFilter;
			
			public class ExplicitOrder {
				public string orderId;
				public float weight;
			}
			
			public ExplicitOrder[] explicitOrder;
			/// <summary>
			/// Seconds the scene stays locked before the ad is shown; 0 or less shows at once.
			/// </summary>
			public float delay;
			/// <summary>
			/// 1 makes the zone eligible; LoadGroup and ReLoadGroup overwrite it for zones in a
			/// group.
			/// </summary>
			public int enable;
		}
		
		public class ZoneGroup {
			public class ZoneList {
				public string zoneId;
				public float weight;
			}
			
			public string id;
			public string name;
			public ZoneList[] zoneList;
		}
		
		public class Order {
			public string id;
			public string name;
			
			
			public string adNetwork;
			public string adType;
			public string key1;
			public string key2;
			
			/// <summary>
			/// Seconds after a successful interstitial load before RefreshAd reloads it; the checks
			/// run only every 30 seconds, so the real wait is rounded up to that pass.
			/// </summary>
			public float refreshTime;
			/// <summary>
			/// Set to 1 on a successful interstitial load and to 0 on a failed one;
			/// GetPriorityOrder draws only from orders at 1.
			/// </summary>
			public int enable;
			
			public float weight;
			
			/// <summary>
			/// Holds the Interstitial, VideoAd or Banner object created at runtime, cast back
			/// according to adType.
			/// </summary>
			public object instance;
			
			[JsonIgnore]
			public Action<bool> loadedCallback;
			[JsonIgnore]
			public float nextAdLoadTime;
		}
		
		public string appID;
		
		public float[] intervalSec;
		
		/// <summary>
		/// Seconds that must pass since the last ad closed before coming back from pause shows the
		/// "resume" zone.
		/// </summary>
		public float resumeExpire;
		
		public Zone[] zone;
		public ZoneGroup[] zoneGroup;
		public Order[] order;

		public CustomIntervalSecInfo[] customIntervalSecInfo;
		
		[JsonIgnore] public int currentExposeCount = 0;
		
		/// <summary>
		/// Returns the enabled zones whose condition equals sceneName and whose trigger agrees with
		/// isEnter, or an empty list.
		/// </summary>
		public List<Zone> IsConditionMatch (string sceneName, bool isEnter) {
			List<Zone> result = new List<Zone>();
			foreach (Zone z in zone) {
				if (z.condition == sceneName && isEnter == (z.trigger == "in") && z.enable == 1) {
					result.Add(z);
				}
			}
			return result;
		}
	}
	
	/// <summary>
	/// The parameterless delegate of OnAdOpened and OnAdClosed; Action&lt;bool&gt; in this class
	/// still resolves to System.Action&lt;bool&gt;, since this delegate takes no type argument.
	/// </summary>
	public delegate void Action();
	
	/// <summary>
	/// Counts shows in this run only and is not saved; while it is 0 ShowAd skips the ten-second
	/// minimum gap.
	/// </summary>
	private static int totalExposeCount = 0;
	
	public static int TotalExposeCount {
		get { return totalExposeCount; }
	}
	
	public event Action OnAdOpened;
	public event Action OnAdClosed;
	
	public event System.Action<bool> OnConfigureLoaded;

	/// <summary>
	/// Base address; LoadServerConfiguration appends the query string.
	/// </summary>
	public static string configurationURL = "https://api.adconfig.example/api/ad_manager.php";

	private const float UPDATE_INTERVAL_SEC = 30f;
	/// <summary>
	/// Minimum seconds between the last ad closing and the next ShowAd, applied after the first
	/// show.
	/// </summary>
	private static float minimumAdIntervalTime = 10f;
	
	/// <summary>
	/// Lets Update show the "start" zone once, on its first pass with a configuration.
	/// </summary>
	private bool isStartCondition = true;
	
	private bool adInstanceReady = false;

	private bool adManagerEnable = false;
	
	private float nextGlobalAdLoadTime = 0f;
	
	/// <summary>
	/// Position in adIntervalSec; it moves up after each show that is not a resume and stops at the
	/// last entry, so the last gap repeats.
	/// </summary>
	private int adIndex;
	
	private AdConfiguration adConfiguration;
	
	/// <summary>
	/// Default gaps in seconds, each double the one before: 120 before the first regular ad, then
	/// 240, and so on. A configuration replaces the whole array.
	/// </summary>
	private float[] adIntervalSec = {
		120f,
		240f,
		480f,
		960f,
		1920f,
		3840f,
		7680f,
		15360f,
		30720f,
		61440f
	};

	/// <summary>
	/// Time the last non-resume ad opened; the spacing schedule is measured from it.
	/// </summary>
	private static float recentAdShowedTime;
	/// <summary>
	/// Lifetime exposure count kept in PlayerPrefs; it chooses the custom interval tier.
	/// </summary>
	private static int totalAdExposedCount;
	private bool isFirstInterstitialLoaded = false;
	private bool isFirstBannerLoaded = false;
	private PriveLio.Promotion.Banner currentBanner;

	public PriveLio.Promotion.Banner CurrentBanner
	{
		get
		{
			return currentBanner;
		}
	}
	
	/// <summary>
	/// Launch time at first, then the time each ad closed; used by the minimum gap and by the
	/// resume check.
	/// </summary>
	private static float g_globalAdShowTime;
	
	/// <summary>
	/// When true, Awake loads nothing and Update, ShowAd and IsPossibleToShowAd do nothing.
	/// </summary>
	public bool CheckIsRich
	{
		get
		{
			return PriveLio.Store.UncleBill.IsRich;
		}
	}
	
	void Awake () {
		// Registers this instance in the shared context so other code can reach it.
		PriveLio.Context.BADManager = this;
		
		DWATTHelper.logEvent("AdManagerAwake", Time.realtimeSinceStartup.ToString(), string.Empty);
		
		// Returning here leaves adConfiguration null, so every other entry point of this class
		// also exits early.
		if (CheckIsRich)
		{
			return;
		}
		
		if (PlayerPrefs.HasKey("totalAdExposedCount")) {
			totalAdExposedCount = PlayerPrefs.GetInt("totalAdExposedCount", 0);
		}
		
		// Until an ad closes, the resume check measures from launch.
		g_globalAdShowTime = Time.realtimeSinceStartup;
		
		LoadConfiguration();
	}
	
	/// <summary>
	/// Until this is called, Update, ShowAd and DelayAdInterval do nothing.
	/// </summary>
	public void StartAdManager() {
		adManagerEnable = true;
	}
	
	/// <summary>
	/// Only banner instances are destroyed; interstitial and video instances stay on their orders.
	/// </summary>
	public void DestroyAdManager() {
		adManagerEnable = false;
		
		if(adConfiguration == null)
		{
			return;
		}
		
		foreach(AdConfiguration.Order adOrder in adConfiguration.order)
		{
			if(adOrder.instance != null && adOrder.adType == "Banner")
			{
				PriveLio.Promotion.Banner banner = (PriveLio.Promotion.Banner)adOrder.instance;
				if(banner != null)
				{
					banner.Destroy();
				}
			}
		}
	}
	
	/// <summary>
	/// Adds sec to the current gap. Example: at adIndex 0 with 120 and sec 60, the next regular ad
	/// needs 180 seconds after the last one. The array can be the configuration's own, so the
	/// change stays until a new configuration replaces it.
	/// </summary>
	public void DelayAdInterval(float sec) {
		if (adConfiguration == null) {
			return;
		}
		
		if (!adManagerEnable) {
			return;
		}
		
		// adIndex is not reset when a configuration loads, so a shorter new schedule can leave it
		// past the end.
		if (adIndex >= adIntervalSec.Length) {
			return;
		}
		
		adIntervalSec[adIndex] += sec;
	}
	
	/// <summary>
	/// Checks only the spacing gap and that an enabled zone has this condition, whatever its
	/// trigger. Order readiness is not checked, so a true result does not guarantee DisplayAd shows
	/// anything, and the gap applies here even to "start" and "resume", which DisplayAd exempts.
	/// </summary>
	public bool IsPossibleToShowAd(string zoneName) {
		if (CheckIsRich) {
			return false;
		}

		if (adConfiguration == null) {
			return false;
		}
		
		if (adIndex >= adIntervalSec.Length)
		{
			return false;
		}

		// Example: last show at 100, gap 240, now 300: 340 > 300, so no ad yet.
		if (recentAdShowedTime + adIntervalSec[adIndex] > Time.realtimeSinceStartup) {
			return false;
		}
		
		int eCount = 0;
		
		foreach (AdConfiguration.Zone z in adConfiguration.zone) {
			if (z.condition == zoneName && z.enable == 1) {
				eCount++;
			}
		}
		
		if (eCount == 0) {
			return false;
		}
		
		return true;
	}

	void Update() {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}
		
		if (CheckIsRich)
		{
			return;
		}
		
		if (adConfiguration == null) {
			return;
		}
		
		if (!adManagerEnable) {
			return;
		}
		
		// Ad instances and group picks are created on the first Update after a configuration
		// arrives and the manager is enabled.
		if (!adInstanceReady) {
			LoadAd();
			
			LoadGroup();
		}
		
		// Runs after LoadAd so the start zone finds created instances; its show waits for the load
		// begun there.
		if (isStartCondition) {
			ShowAd("start", true);
			
			isStartCondition = false;
		}
		
		if (Time.realtimeSinceStartup < nextGlobalAdLoadTime) {
			return;
		}

		// nextGlobalAdLoadTime starts at 0, so the first enabled Update refreshes at once.
		nextGlobalAdLoadTime = Time.realtimeSinceStartup + UPDATE_INTERVAL_SEC;
		
		RefreshAd();
	}
	
	void OnApplicationQuit() {
		// Saves the lifetime count so the next run picks the right interval tier.
		PlayerPrefs.SetInt("totalAdExposedCount", totalAdExposedCount);
		PlayerPrefs.Save();
	}
	
	void OnApplicationPause(bool pause) {
		if (adConfiguration == null) {
			return;
		}
		
		if (pause) {
		} else {
			// Example: resumeExpire 300, last ad closed at 1000, resumed at 1400: 400 > 300, so
			// the resume zone is offered.
			float duration = Time.realtimeSinceStartup - g_globalAdShowTime;
			
			if (duration > adConfiguration.resumeExpire) {
				ShowAd("resume", true);
			}
		}
	}
	
	/// <summary>
	/// Returns null before a configuration exists and an empty list when no order has the type.
	/// </summary>
	public List<AdConfiguration.Order> GetOrderByType(string type) {
		if (adConfiguration == null) {
			return null;
		}
		
		PriveLio.Diagnostics.Debugger.Assert(type != null && type != string.Empty, "Type is Empty String");

		List<AdConfiguration.Order> result = new List<AdConfiguration.Order>();
		
		foreach (AdConfiguration.Order o in adConfiguration.order) {
			if (o.adType == type) {
				result.Add(o);
			}
		}
		
		return result;
	}

	/// <summary>
	/// Interstitials need a finished load and videos must report available; every other type,
	/// banners included, passes.
	/// </summary>
	bool IsAvailableAd(AdConfiguration.Order order) {
		if (order.adType == "Interstitial") {
			if (order.instance == null) {
				return false;
			}
				
			PriveLio.Promotion.Interstitial i = (PriveLio.Promotion.Interstitial)order.instance;
			
			if (i == null) {
				return false;
			}
			
			if (!i.IsLoaded) {
				return false;
			}
		} else if (order.adType == "VideoAd") {
			if (order.instance == null) {
				return false;
			}

			PriveLio.Promotion.VideoAd v = (PriveLio.Promotion.VideoAd)order.instance;
			
			if (v == null) {
				return false;
			}
			
			if (!v.IsAvailable()) {
				return false;
			}
		}
		
		return true;
	}

	void RefreshAd() {
		foreach (AdConfiguration.Order order in adConfiguration.order) {
			// Orders with a positive refreshTime, or with refreshTime 0 but disabled, are reloaded
			// once due; enabled orders with 0 are never reloaded here.
			if (order.refreshTime > 0 || (order.refreshTime == 0 && order.enable == 0)) {
				if (Time.realtimeSinceStartup < order.nextAdLoadTime) {
					// An order that is not yet due is skipped; the orders after it are still checked.
					continue;
				}
				
				ReloadAd(order);
			}
		}
	}
	
	/// <summary>
	/// Rolls one zone of the group again, enables it and disables its other zones; zones outside
	/// the group keep their flags. With an empty zoneList nothing is picked, so every zone of the
	/// group is disabled.
	/// </summary>
	void ReLoadGroup(string groupId) {
		foreach (AdConfiguration.ZoneGroup zoneGroup in adConfiguration.zoneGroup) {
			if (zoneGroup.id == groupId) {
				float weight = 0.0f;
				string resultOrderId = String.Empty;
				
				List<float> weightArray = new List<float>();
				
				foreach (AdConfiguration.ZoneGroup.ZoneList zoneList in zoneGroup.zoneList) {
					weightArray.Add(zoneList.weight);
					weight += zoneList.weight;
				}
				
				// Weighted pick: the roll is drawn from 0 to the total weight, and the first entry
				// that brings the remainder to 0 or below wins. With weights 3 and 1 a roll up to 3
				// picks the first entry and a higher one the second.
				float selectedWeight = UnityEngine.Random.Range(0.0f, weight);
				
				for (int i = 0; i < weightArray.Count; i++) {
					selectedWeight -= weightArray[i];
					
					if (selectedWeight <= 0.0f) {
						resultOrderId = zoneGroup.zoneList[i].zoneId;
						
						break;
					}
				}
				
				for (int i = 0; i < adConfiguration.zone.Length; i++) {
					if (adConfiguration.zone[i].id == resultOrderId) {
						adConfiguration.zone[i].enable = 1;
					}
					
					if (adConfiguration.zone[i].id != resultOrderId && zoneGroup.id == adConfiguration.zone[i].group) {
						adConfiguration.zone[i].enable = 0;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Like ReLoadGroup, but it only disables the zones that lost; the winner keeps its configured
	/// enable value. With zones A and B and A picked, B is set to 0 and A is left as it was.
	/// </summary>
	void LoadGroup() {
		foreach (AdConfiguration.ZoneGroup zoneGroup in adConfiguration.zoneGroup) {
			float weight = 0.0f;
			string resultOrderId = String.Empty;
			
			List<float> weightArray = new List<float>();
			
			foreach (AdConfiguration.ZoneGroup.ZoneList zoneList in zoneGroup.zoneList) {
				weightArray.Add(zoneList.weight);
				weight += zoneList.weight;
			}
			
			float selectedWeight = UnityEngine.Random.Range(0.0f, weight);
			
			for (int i = 0; i < weightArray.Count; i++) {
				selectedWeight -= weightArray[i];
				
				if (selectedWeight <= 0.0f) {
					resultOrderId = zoneGroup.zoneList[i].zoneId;
					
					break;
				}
			}
			
			for (int i = 0; i < adConfiguration.zone.Length; i++) {
				if (adConfiguration.zone[i].id != resultOrderId && zoneGroup.id == adConfiguration.zone[i].group) {
					adConfiguration.zone[i].enable = 0;
				}
			}
		}
	}

	/// <summary>
	/// Interstitials are created and start loading, and videos are created with a callback that
	/// fires the order's one-shot loadedCallback. Banners get no instance here; DisplayAdByInstance
	/// creates one each time a banner is shown.
	/// </summary>
	void LoadAd() {
		foreach (AdConfiguration.Order order in adConfiguration.order) {
			switch (order.adType) {
			case "Interstitial":
				PriveLio.Promotion.Interstitial interstitial = PriveLio.Promotion.Interstitial.Create(order.adNetwork, order.key1, order.key2);
				
				order.instance = interstitial;
				
				LoadInterstitial(order);
				
				break;
			case "VideoAd":
				PriveLio.Promotion.VideoAd videoAd = PriveLio.Promotion.VideoAd.Create(order.adNetwork, order.key1, order.key2, (success) => {
					if (order.loadedCallback != null) {
						order.loadedCallback(success);
						
						order.loadedCallback = null;
					}
				});
				
				order.instance = videoAd;
				
				break;
			case "Banner":
				
				
				break;
			}
		}
		
		adInstanceReady = true;
	}
	
	/// <summary>
	/// Starts a load only when the instance allows it. On success the next reload is due after
	/// refreshTime, on failure after 5 seconds. Example: success at 100 with refreshTime 60 makes
	/// it due at 160.
	/// </summary>
	void LoadInterstitial(AdConfiguration.Order order) {
		if(order.adType != "Interstitial")
		{
			return;
		}
		
		if(order.instance == null)
		{
			return;
		}
		
		PriveLio.Promotion.Interstitial interstitial = (PriveLio.Promotion.Interstitial)order.instance;
		
		if(!interstitial.IsLoadable)
		{
			return;
		}
		
		interstitial.Load((success) => {
			// Logs only the first load result in the life of this component.
			if(!isFirstInterstitialLoaded)
			{
				isFirstInterstitialLoaded = true;
				
				string p1 = success ? "1" : "0";
				DWATTHelper.logEvent("AdManagerInterstitialLoaded", p1, Time.realtimeSinceStartup.ToString());
			}
			
			// Runs before enable is updated; the start-zone show it can trigger checks the
			// instance's IsLoaded, not enable.
			if (order.loadedCallback != null) {
				order.loadedCallback(success);
				
				order.loadedCallback = null;
			}
			
			if (success) {
				order.enable = 1;
				order.nextAdLoadTime = Time.realtimeSinceStartup + order.refreshTime;
			} else {
				order.enable = 0;
				order.nextAdLoadTime = Time.realtimeSinceStartup + 5f;
			}
		});
	}
	
	/// <summary>
	/// Reloads like LoadInterstitial but calls no one-shot callback and logs nothing; videos and
	/// banners are not reloaded here.
	/// </summary>
	void ReloadAd(AdConfiguration.Order order) {
		switch (order.adType) {
		case "Interstitial":
			if (order.instance == null) {
				return;
			}
			
			PriveLio.Promotion.Interstitial interstitial = (PriveLio.Promotion.Interstitial)order.instance;
			
			if (!interstitial.IsLoadable) {
				return;
			}
		
			interstitial.Load((success) => {
				if (success) {
					order.enable = 1;
					order.nextAdLoadTime = Time.realtimeSinceStartup + order.refreshTime;
				} else {
					order.enable = 0;
					order.nextAdLoadTime = Time.realtimeSinceStartup + 5f;
				}
			});
			
			break;
		case "VideoAd":
			break;
			
		case "Banner":
			
			break;
		}
	}

	/// <summary>
	/// The gates run in order: purchase, enabled state, configuration, schedule end, minimum gap.
	/// Callers learn of a shown ad through onClose, OnAdOpened and OnAdClosed.
	/// </summary>
	public bool ShowAd (string sceneName, bool isEnter, Action<bool> onClose = null) {
		if (CheckIsRich)
		{
			return false;
		}
		if (!adManagerEnable) {
			return false;
		}
		
		if (adConfiguration == null) {
			if(onClose != null)
			{
				// Of the early exits, only this one reports back to onClose, one frame later.
				TaskManager.DoNextFrame(()=>{onClose(false);});
			}
			
			return false;
		}
		
		if (adIndex >= adIntervalSec.Length)
		{
			return false;
		}

		float adIntervalDuration = Time.realtimeSinceStartup - g_globalAdShowTime;
		// Example: the first ad closed at 500 and ShowAd comes at 505: 5 < 10, so it is refused.
		if (totalExposeCount > 0 && adIntervalDuration < minimumAdIntervalTime) {
			return false;
		}

		List<AdConfiguration.Zone> zone = adConfiguration.IsConditionMatch(sceneName, isEnter);
		
		if (zone.Count > 0) {
			DisplayAd(zone, onClose);
		}
	
		return false;
	}
	
	void DisplayAd (List<AdConfiguration.Zone> zone, Action<bool> onClose = null) {
		foreach (AdConfiguration.Zone z in zone) {
			// "start" and "resume" zones skip the spacing schedule; every other zone waits for the
			// current gap.
			var checkInterval = !( z.condition == "start" || z.condition == "resume");
			var isIntervalEnough = recentAdShowedTime + adIntervalSec[adIndex] <= Time.realtimeSinceStartup;
			if (checkInterval && !isIntervalEnough)
			{
				continue;
			}

			if (z.group != null && z.group != string.Empty) {
				ReLoadGroup(z.group);
			}
			
			List<AdConfiguration.Zone.ExplicitOrder> explicitOrder = new List<AdConfiguration.Zone.ExplicitOrder>();
			
			// An explicit list is copied. Without one, every adTypeFilter and adNetworkFilter pair
			// adds its matching orders with the orders' own weights.
			if (z.explicitOrder != null) {
				explicitOrder = new List<AdConfiguration.Zone.ExplicitOrder>(z.explicitOrder);
			} else {
				foreach (string adTypeFilter in z.adTypeFilter) {
					foreach (string adNetworkFilter in z.adNetworkFilter) {
						List<AdConfiguration.Zone.ExplicitOrder> orders = GetOrderId(adTypeFilter, adNetworkFilter);
						
						if (orders != null && orders.Count > 0) {
							explicitOrder.AddRange(orders);
						}
					}
				}
			}

			if (explicitOrder == null || explicitOrder.Count == 0) {
				continue;
			}
			
			AdConfiguration.Order order = GetPriorityOrder(explicitOrder);
			
			if (order == null) {
				continue;
			}
			
			// Start interstitials and videos are shown only after their next load finishes. The
			// callback is stored on the order and consumed by LoadInterstitial or the video's load
			// callback, which clear it after one call.
			if (z.condition == "start" && order.adType != "Banner") {
				order.loadedCallback = (bool success) => {
					StartCoroutine(coShowDelayedAd(order, z, explicitOrder, onClose));
				};
			} else {
				// Falls back by drawing again up to Count - 1 times, each draw leaving out the
				// orders already found not ready. With candidates A, B and C where A is not
				// loaded, the draw is between B and C, then C alone.
				if(!CheckOrderEnable(order))
				{
					List<AdConfiguration.Order> disableOrderList = new List<AdConfiguration.Order>();
					disableOrderList.Add(order);
					
					for(int i=0; i<explicitOrder.Count - 1; ++i)
					{
						order = GetPriorityOrder(explicitOrder, disableOrderList);
						if(CheckOrderEnable(order))
						{
							break;
						}
						disableOrderList.Add(order);
					}
				}
				if(!CheckOrderEnable(order))
				{
					continue;
				}
				// Each matching zone starts its own coroutine, so one ShowAd can show more than
				// one ad.
				StartCoroutine(coShowDelayedAd(order, z, explicitOrder, onClose));
			}
		}
	}
	
	/// <summary>
	/// With a positive delay the scene is locked with the app's display name until the delay ends;
	/// otherwise the ad is shown within this call.
	/// </summary>
	IEnumerator coShowDelayedAd(AdConfiguration.Order order, AdConfiguration.Zone zone, List<AdConfiguration.Zone.ExplicitOrder> explicitOrder, Action<bool> onClose = null)
	{
		if(zone.delay>0f)
		{
			Scene.LockWithMsg(PriveLio.Context.BMPlatform.appDisplayName);
			yield return new WaitForSeconds(zone.delay);
			Scene.UnlockWithMsg();
		}
		DisplayAdByInstance(order, zone, explicitOrder, onClose);
	}
	
	/// <summary>
	/// Checks only the instance: loaded interstitial or available video. Banners count as ready
	/// because their instance is created when shown; unknown types are not ready.
	/// </summary>
	bool CheckOrderEnable(AdConfiguration.Order order)
	{
		if(order == null)
		{
			return false;
		}
		
		switch (order.adType) {
		case "Interstitial":
			if (order.instance == null) {
				return false;
			}
			
			PriveLio.Promotion.Interstitial interstitial = (PriveLio.Promotion.Interstitial)order.instance;
			
			if (interstitial == null) {
				return false;
			}
			
			return interstitial.IsLoaded;
		case "VideoAd":
			if (order.instance == null) {
				return false;
			}

			PriveLio.Promotion.VideoAd videoAd = (PriveLio.Promotion.VideoAd)order.instance;
			
			if (videoAd == null) {
				return false;
			}
			
			return videoAd.IsAvailable();
		case "Banner":
			return true;
		
		default:
			return false;
		}
	}
	
	void DisplayAdByInstance (AdConfiguration.Order order, AdConfiguration.Zone zone, List<AdConfiguration.Zone.ExplicitOrder> explicitOrder, Action<bool> onClose = null) {
		if (order == null) {
			return;
		}
		
		if (!IsAvailableAd(order)) {
			return;
		}
		
		switch (order.adType) {
		case "Interstitial":
			if (order.instance == null) {
				return;
			}
			
			PriveLio.Promotion.Interstitial interstitial = (PriveLio.Promotion.Interstitial)order.instance;
			
			if (interstitial == null) {
				return;
			}
	
			// On close the order reloads, the counters rise, the schedule moves on unless this was
			// a resume, the close time is stored and the count is saved before callbacks and the
			// status message.
			interstitial.Show(zone.condition, (success) => {
				LoadInterstitial(order);
				
				totalExposeCount++;
				
				if (zone.condition != "resume") {
					// Example: with 10 entries and adIndex 9, the index stays at 9.
					if (adIntervalSec.Length > adIndex + 1) {
						adIndex++;
					}
				}
				
				totalAdExposedCount++;
				
				g_globalAdShowTime = Time.realtimeSinceStartup; //직전 광고시점 세팅
				
				PlayerPrefs.SetInt("totalAdExposedCount", totalAdExposedCount);
				PlayerPrefs.Save();

				if (onClose != null) {
					onClose(success);
				}

				if (OnAdClosed != null) {
					OnAdClosed();
				}
				
				sendMessageAdStatus("InterstitialClosed");
             });
			
			if (OnAdOpened != null) {
				OnAdOpened();
			}
			sendMessageAdStatus("InterstitialOpened");
			
			// Set when the ad opens, not when it closes; resume shows change neither this nor
			// adIndex, so they do not push back the next regular ad.
			if (zone.condition != "resume") {
				recentAdShowedTime = Time.realtimeSinceStartup;
			}
			
			break;
		case "VideoAd":
			if (order.instance == null) {
				return;
			}
			
			PriveLio.Promotion.VideoAd videoAd = (PriveLio.Promotion.VideoAd)order.instance;
			
			if (videoAd == null) {
				return;
			}
			
			// Videos are counted and move the schedule when the show starts, not on close. Video
			// shows raise neither OnAdOpened nor OnAdClosed and send no status message.
			if (videoAd.IsAvailable()) {
				totalExposeCount++;
				
				if (zone.condition != "resume") {
					if (adIntervalSec.Length > adIndex + 1) {
						adIndex++;
					}
				}
	
				totalAdExposedCount++;
	
				PlayerPrefs.SetInt("totalAdExposedCount", totalAdExposedCount);
				PlayerPrefs.Save();
				
				videoAd.Show(zone.condition, (success) => {
					g_globalAdShowTime = Time.realtimeSinceStartup; //직전 광고시점 세팅
					
					if (onClose != null) {
						onClose(success);
					}
				});
			}
			
			if (zone.condition != "resume") {
				recentAdShowedTime = Time.realtimeSinceStartup;
			}
			
			break;
		
		case "Banner":
			// On a failed banner load, every order with this id is disabled and a new order is
			// drawn from the same candidates and displayed. When none is left enabled, the code
			// goes on to log and call the one-shot callback with false.
			PriveLio.Promotion.Banner banner = PriveLio.Promotion.Banner.Create(order.adNetwork, order.key1, order.key2, 
				(success) =>
				{
					if(!success)
					{
						for(int i=0; i<adConfiguration.order.Length; ++i)
						{
							if(adConfiguration.order[i].id == order.id)
							{
								adConfiguration.order[i].enable = 0;
							}
						}
						
						AdConfiguration.Order order2 = GetPriorityOrder(explicitOrder);
						
						if(order2!=null)
						{
							DisplayAdByInstance(order2, zone, explicitOrder, onClose);
							return;
						}
					}
					
					if(!isFirstBannerLoaded)
					{
						isFirstBannerLoaded = true;
						
						string p1 = success ? "1" : "0";
						DWATTHelper.logEvent("AdManagerBannerLoaded", p1, Time.realtimeSinceStartup.ToString());
					}
					
					if (order.loadedCallback != null) {
						order.loadedCallback(success);
						
						order.loadedCallback = null;
					}
				}
			);
			
			// CurrentBanner exposes the most recently created banner.
			currentBanner = banner;
			
			order.instance = banner;
			
			break;
		}
	}
	
	/// <summary>
	/// Collects the enabled candidates not in disableOrderList, draws one by weight and returns the
	/// first configured order with that id, or null when no candidate remains.
	/// </summary>
	AdConfiguration.Order GetPriorityOrder(List<AdConfiguration.Zone.ExplicitOrder> explicitOrder, List<AdConfiguration.Order> disableOrderList = null) {
		float weight = 0.0f;
		string resultOrderId = String.Empty;
		
		List<float> weightArray = new List<float>();
		List<string> orderIdArray = new List<string>();
		
		foreach (AdConfiguration.Zone.ExplicitOrder o in explicitOrder) {
			bool ignore = false;
			
			if (disableOrderList != null && disableOrderList.Count > 0) {
				foreach (AdConfiguration.Order p in disableOrderList) {
					if (p.id == o.orderId) {
						ignore = true;
						break;
					}
				}
				
				if (ignore) {
					continue;
				}
			}
			
			foreach (AdConfiguration.Order p in adConfiguration.order) {
				if (p.id == o.orderId && p.enable == 1) {
					weightArray.Add(o.weight);
					orderIdArray.Add(o.orderId);
					weight += o.weight;
				}
			}
		}
		
		if (weightArray.Count == 0) {
			return null;
		}
		
		// Same roll as in the group pick: weights 2 and 2 give a range of 0 to 4, each order
		// taking half. Only orders with enable == 1 and not in disableOrderList count toward the
		// total.
		float selectedWeight = UnityEngine.Random.Range(0.0f, weight);
		
		for (int i = 0; i < weightArray.Count; i++) {
			selectedWeight -= weightArray[i];
			
			if (selectedWeight <= 0.0f) {
				resultOrderId = orderIdArray[i];
				
				break;
			}
		}
		
		foreach (AdConfiguration.Order order2 in adConfiguration.order) {
			if (order2.id == resultOrderId) {
				return order2;
			}
		}
		
		return null;
	}
		
	/// <summary>
	/// Builds an entry for each order matching both type and network, using the order's weight;
	/// disabled orders are included and left for GetPriorityOrder to filter.
	/// </summary>
	List<AdConfiguration.Zone.ExplicitOrder> GetOrderId(string typeFilter, string networkFilter) {
		if (adConfiguration == null) {
			return null;
		}
		
		List<AdConfiguration.Zone.ExplicitOrder> orderWeight = new List<AdConfiguration.Zone.ExplicitOrder>();
		
		foreach (AdConfiguration.Order o in adConfiguration.order) {
			if (o.adType == typeFilter && o.adNetwork == networkFilter) {
				AdConfiguration.Zone.ExplicitOrder eo = new AdConfiguration.Zone.ExplicitOrder();
				eo.orderId = o.id;
				eo.weight = o.weight;
				orderWeight.Add(eo);
			}
		}
		
		return orderWeight;
	}

	/// <summary>
	/// Loads the cached copy first so ads can run offline, then fetches when online and the stored
	/// expiry has passed or is missing. Events raised here fire during Awake, so only handlers
	/// added before that see them.
	/// </summary>
	void LoadConfiguration() {
		if (PlayerPrefs.HasKey("BMAdconfiguration")) {
			string temp = PlayerPrefs.GetString("BMAdconfiguration");
			
			adConfiguration = JsonReader.Deserialize<AdConfiguration>(temp);
			
			if (adConfiguration != null) {
				if (adConfiguration.customIntervalSecInfo != null) {
					bool setCustomIntervalSec = false;
					
					foreach (AdConfiguration.CustomIntervalSecInfo ci in adConfiguration.customIntervalSecInfo) {
						// Same tier choice as in CustomIntervalSecInfo; an empty tier array leaves
						// nothing to index and ends in an IndexOutOfRangeException.
						if (ci.impressCnt > totalAdExposedCount) {
							setCustomIntervalSec = true;
							
							adIntervalSec = ci.customIntervalSec;
							
							break;
						}
					}
					
					if (!setCustomIntervalSec) {
						adIntervalSec = adConfiguration.customIntervalSecInfo[adConfiguration.customIntervalSecInfo.Length - 1].customIntervalSec;
					}
				} else if (adConfiguration.intervalSec != null && adConfiguration.intervalSec.Length > 0) {
					adIntervalSec = adConfiguration.intervalSec;
				}
			}
		} 
		
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			if (PlayerPrefs.HasKey("BMAdconfExpireDate")) {
				// The stamp is written by LoadServerConfiguration as one hour after the last
				// request.
				DateTime adConfigCreateDate = DateTime.Parse(PlayerPrefs.GetString("BMAdconfExpireDate"));
				
				if (DateTime.Compare(DateTime.Now, adConfigCreateDate) > 0) {
					StartCoroutine(LoadServerConfiguration(configurationURL));
				} else {
					if (OnConfigureLoaded != null) {
						OnConfigureLoaded(true);
					}
				}
			} else {
				StartCoroutine(LoadServerConfiguration(configurationURL));
			}
		} else {
			if (OnConfigureLoaded != null) {
				OnConfigureLoaded(false);
			}
		}
	}

	/// <summary>
	/// Sends the app id, encoded device and advertiser identifiers, install time and version,
	/// current version, locale, store code and device class as a query. Stores other than the three
	/// listed send an empty platform value.
	/// </summary>
	IEnumerator LoadServerConfiguration(string url) {
		string appID =  PriveLio.Context.BMPlatform.appID;
		string UUID = PriveLio.NativeInterface.EncodeWithKey(SystemInfo.deviceUniqueIdentifier, "privelio");
		string ADID = PriveLio.NativeInterface.EncodeWithKey(PriveLio.NativeInterface.AdvertiserIdentifier(), "privelio");
		
		string country = PriveLio.NativeInterface.GetCurrentLocaleID();
		string version = PriveLio.NativeInterface.GetBundleVersion();
		
		string platform = string.Empty;
		
		if(PriveLio.Platform.Info.storeType == PlatformContext.StoreType.AppStore)
		{
			platform = "ap";
		}
		else if(PriveLio.Platform.Info.storeType == PlatformContext.StoreType.GoogleStore)
		{
			platform = "go";
		}
		else if(PriveLio.Platform.Info.storeType == PlatformContext.StoreType.AmazonStore)
		{
			platform = "az";
		}
		
		string device = PriveLio.BMTool.IsTablet() ? "tablet" : "phone";
		
		string installTimeKey = "InstallTime";
		// Without a stored install time, the current UTC time is formatted and URL-escaped; a
		// stored value is sent as it is.
		string installTime = PlayerPrefs.GetString(installTimeKey, WWW.EscapeURL((System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + " GMT")));
		string installVersion = PlayerPrefs.GetString("InstallVersion", PriveLio.NativeInterface.GetBundleVersion());
		
		url = url + "?appId=" + appID + "&UUID=" + UUID + "&aid=" + ADID + "&it=" + installTime + "&iv=" + installVersion + "&cv=" + version + "&country=" + country + "&platform=" + platform + "&device=" + device;

		WWW www = new WWW(url);
		
		yield return www;
		
		// Stamped whatever the result, so even a failed request is not repeated by
		// LoadConfiguration within the hour.
		PlayerPrefs.SetString("BMAdconfExpireDate", DateTime.Now.AddHours(1).ToString());
		PlayerPrefs.Save();
		
		if (www.error != null) {
			if (OnConfigureLoaded != null) {
				OnConfigureLoaded(false);
			}
			
			Debug.Log ("AdManager.LoadServerConfiguration error " + www.error);
		} else if (www.text != null && www.text != string.Empty){
			try {
				// If parsing throws, the previous configuration stays, and the cache is
				// overwritten only after a successful parse.
				adConfiguration = JsonReader.Deserialize<AdConfiguration>(www.text);
				// The new orders have no instances yet: the next Update loads them and the groups.
				adInstanceReady = false;
				
				if (adConfiguration != null) {
					if (adConfiguration.customIntervalSecInfo != null) {
						bool setCustomIntervalSec = false;
						foreach (AdConfiguration.CustomIntervalSecInfo ci in adConfiguration.customIntervalSecInfo) {
							if (ci.impressCnt > totalAdExposedCount) {
								setCustomIntervalSec = true;
								
								adIntervalSec = ci.customIntervalSec;
								
								break;
							}
						}
						
						if (!setCustomIntervalSec) {
							adIntervalSec = adConfiguration.customIntervalSecInfo[adConfiguration.customIntervalSecInfo.Length - 1].customIntervalSec;
						}
					} else if (adConfiguration.intervalSec != null && adConfiguration.intervalSec.Length > 0) {
						adIntervalSec = adConfiguration.intervalSec;
					}
				}
				
				if (OnConfigureLoaded != null) {
					OnConfigureLoaded(true);
				}
				
				PlayerPrefs.SetString("BMAdconfiguration", www.text);
				PlayerPrefs.Save();
			} catch (JsonDeserializationException exception) {
				if (OnConfigureLoaded != null) {
					OnConfigureLoaded(false);
				}
				
				Debug.Log("JsonDeserializationException : " + exception.Message);
			}
		} else {
			if (OnConfigureLoaded != null) {
				OnConfigureLoaded(false);
			}
		}
	}
	
	/// <summary>
	/// Sends to the open popup if there is one, else to the current scene; DontRequireReceiver
	/// means a missing handler is not an error.
	/// </summary>
	void sendMessageAdStatus(string methodName)
	{
		if (Scene.CurrentPopup() != null)
		{
			Scene.CurrentPopup().SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}
		else if (Scene.CurrentScene() != null)
		{
			Scene.CurrentScene().SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}
	}

    /// <summary>
    /// Returns the Google Mobile Ads height in pixels for the SmartBanner size.
    /// </summary>
    public static int GetBannerHeightInPixel()
    {
		return GoogleMobileAds.GoogleMobileAdsClientFactory.GetBannerHeightInPixel(GoogleMobileAds.Api.AdSize.SmartBanner);
    }
}
