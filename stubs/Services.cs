// Stand-ins for the outside services the game calls: analytics (DWATTHelper, DWATTLight: log lines), the cloud save
// (PlaytomicCloud: kept in memory as the JSON a server would hold), the device's local notifications (Notification),
// and type-only FacebookContext, FlurryHelper and SocialPlatformContext (PriveLio.Context names them).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class DWATTHelper {
	static string stage;
	static float stageStart;

	public static void logEvent(string name, params string[] values) {
		Debug.Log("analytics: " + name + " " + string.Join(" ", values));
	}

	public static void logItemBuy(string item, int count, int total, string where) { LogItem("buy", item, count, total, where); }
	public static void logItemEarn(string item, int count, int total, string where) { LogItem("earn", item, count, total, where); }
	public static void logItemUse(string item, int count, int total, string where) { LogItem("use", item, count, total, where); }

	static void LogItem(string what, string item, int count, int total, string where) {
		Debug.Log("analytics: " + what + " " + item + " x" + count + " (now " + total + ") at " + where);
	}

	public static void startStageEvent(string name) {
		stage = name;
		stageStart = Time.realtimeSinceStartup;
		Debug.Log("analytics: stage " + name + " started");
	}

	/// <summary>Ends the stage started last, with its time in seconds.</summary>
	public static void endStageEvent(bool cleared) {
		Debug.Log("analytics: stage " + stage + (cleared ? " cleared" : " left") + " after " + (Time.realtimeSinceStartup - stageStart).ToString("0.0") + " s");
	}
}

public static class DWATTLight {
	public static void logEvent(string name, string value, string kind) {
		Debug.Log("analytics: " + name + " " + value + " " + kind);
	}
}

public static class PlaytomicCloud {
	static readonly Dictionary<string, string> store = new Dictionary<string, string>();

	/// <summary>The in-memory cloud is always reachable.</summary>
	public static bool IsLoaded { get { return true; } }

	public static void SetInt(string key, int value) { store[key] = JsonConvert.SerializeObject(value); }
	public static void SetObject(string key, object value) { store[key] = JsonConvert.SerializeObject(value); }

	public static int IntForKey(string key) {
		string json;
		return store.TryGetValue(key, out json) ? JsonConvert.DeserializeObject<int>(json) : 0;
	}

	/// <summary>What was stored, read back from its JSON: a list comes back as an ArrayList.</summary>
	public static object ObjectForKey(string key) {
		string json;
		if (!store.TryGetValue(key, out json)) return null;
		return json.StartsWith("[") ? json.arrayListFromJson() : JsonConvert.DeserializeObject(json);
	}
}

public static class Notification {
	static bool registered;

	public static void Register(bool immediately) {
		registered = true;
		Debug.Log("notification: daily reminder registered" + (immediately ? " (shown now)" : ""));
	}

	public static void UnRegister() {
		if (registered) Debug.Log("notification: daily reminder removed");
		registered = false;
	}
}

public class FacebookContext {}
public class FlurryHelper {}
public class SocialPlatformContext {}
