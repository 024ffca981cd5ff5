// Stand-in for the Unity engine's services: PlayerPrefs (kept in the file that the PLAYERPREFS setting names),
// Application (quit, reachability, levels built by the host), Resources (files shipped under Resources/, prefabs the
// host registers, blank audio clips), Input (fed by the host) and WWW (a real HTTP GET).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine {

	public static class PlayerPrefs {
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		static string File { get { return Environment.GetEnvironmentVariable("PLAYERPREFS"); } }

		internal static void Load() {
			prefs = new Dictionary<string, object>();
			var file = File;
			if (!string.IsNullOrEmpty(file) && System.IO.File.Exists(file))
				prefs = JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(file)) ?? prefs;
		}

		public static void Save() {
			var file = File;
			if (!string.IsNullOrEmpty(file)) System.IO.File.WriteAllText(file, JsonConvert.SerializeObject(prefs, Formatting.Indented));
		}

		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteAll() { prefs.Clear(); }
		public static int GetInt(string key, int defaultValue = 0) { return prefs.ContainsKey(key) ? Convert.ToInt32(prefs[key]) : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return prefs.ContainsKey(key) ? Convert.ToString(prefs[key]) : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }
	}

	public static class Application {
		static Dictionary<string, System.Action> levels = new Dictionary<string, System.Action>();
		public static bool isQuitting { get; private set; }
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void Quit() { isQuitting = true; }
		public static void RegisterLevel(string name, System.Action build) { levels[name] = build; }
		/// <summary>
		/// The level is built at once, inside this call. Unity completes a level load at the end of
		/// the frame.
		/// </summary>
		public static void LoadLevelAdditive(string name) {
			System.Action build;
			if (!levels.TryGetValue(name, out build)) { Debug.LogError("Level '" + name + "' is not registered"); return; }
			Engine.Load(build);
		}
	}

	public class TextAsset : Object {
		public byte[] bytes;
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	public static class Resources {
		static Dictionary<string, Func<GameObject>> factories = new Dictionary<string, Func<GameObject>>();
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		public static void Register(string name, Func<GameObject> build) { factories[name] = build; prefabs.Remove(name); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		static Object Load(string path, Type type) {
			if (type == typeof(GameObject)) {
				GameObject go;
				if (!prefabs.TryGetValue(path, out go) && factories.ContainsKey(path))
					prefabs[path] = go = Engine.BuildAsset(factories[path]);
				return go;
			}
			// Any path yields a clip here, even one with no file. Unity's Resources.Load returns
			// null for a missing asset.
			if (type == typeof(AudioClip)) return new AudioClip { name = path };
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			var file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
			return file == null ? null : new TextAsset { name = path, bytes = System.IO.File.ReadAllBytes(file) };
		}
	}

	/// <summary>The mouse and the back key, as the host feeds them for the coming frame.</summary>
	public static class Input {
		public static Vector3 mousePosition;
		static bool held, wasHeld, escape, escapeNow;

		public static void HostMouse(Vector3 position, bool pressed) { mousePosition = position; held = pressed; }
		public static void HostKey(KeyCode key) { if (key == KeyCode.Escape) escape = true; }

		internal static void BeginFrame() { escapeNow = escape; escape = false; }
		internal static void EndFrame() { wasHeld = held; }

		/// <summary>
		/// The button argument is ignored, so every button reads as the host's single mouse state.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return held && !wasHeld; }
		public static bool GetMouseButton(int button) { return held; }
		public static bool GetMouseButtonUp(int button) { return !held && wasHeld; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && escapeNow; }
	}

	public class WWW {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<string> request;

		public WWW(string url) {
			request = Task.Run(async () => {
				using (var response = await client.GetAsync(url)) {
					response.EnsureSuccessStatusCode();
					return await response.Content.ReadAsStringAsync();
				}
			});
		}

		/// <summary>The engine waits here at the coroutine step after a coroutine yields this request, so the answer comes after Update.</summary>
		internal void Wait() { try { request.Wait(); } catch (AggregateException) {} }
		public string text { get { Wait(); return request.Status == TaskStatus.RanToCompletion ? request.Result : null; } }
		public string error {
			get { Wait(); return request.IsFaulted ? request.Exception.GetBaseException().Message : null; }
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
	}
}
